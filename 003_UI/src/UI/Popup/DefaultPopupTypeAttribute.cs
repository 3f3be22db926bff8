using System;

namespace UI.Popup
{
    /// <summary>
    /// Attribute to specify default popup type to launch popup class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public sealed class DefaultPopupTypeAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DefaultPopupTypeAttribute"/> class.
        /// </summary>
        /// <param name="type">Popup type to specify.</param>
        public DefaultPopupTypeAttribute (PopupType type)
        {
            // Set only here; the private setter keeps the popup type fixed to the value given in
            // the class's attribute declaration.
            Type = type;
        }

        /// <summary>
        /// Gets the type.
        /// </summary>
        /// <value>The type.</value>
        public PopupType Type { get; private set; }
    }
}
