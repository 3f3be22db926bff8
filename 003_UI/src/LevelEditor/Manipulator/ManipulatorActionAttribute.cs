using System;

namespace LevelEditor.Manipulator
{
	/// <summary>
	/// Manipulator action attribute.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public sealed class ManipulatorActionAttribute : Attribute
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="LevelEditor.Manipulator.ManipulatorActionAttribute"/> class.
		/// </summary>
		/// <param name="actionType">Action type.</param>
		public ManipulatorActionAttribute(ManipulatorActionType actionType)
		{
			// Links a class to its action type. AllowMultiple is false, so each class has one
			// type.
			ActionType = actionType;
		}

		/// <summary>
		/// Gets the type of the action.
		/// </summary>
		/// <value>The type of the action.</value>
		public ManipulatorActionType ActionType { get; private set; }
	}
}
