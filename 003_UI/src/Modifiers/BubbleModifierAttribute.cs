/*
 * Class attribute that ties a modifier class to a single BubbleModifierType, which is stored
 * read-only after construction and may appear once per class.
 */
using System;
using Model;

namespace Modifiers {
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class BubbleModifierAttribute : Attribute
    {
        public BubbleModifierAttribute(BubbleModifierType type)
        {
            ModifierType = type;
        }

        public BubbleModifierType ModifierType { get; private set; }
    }
}
