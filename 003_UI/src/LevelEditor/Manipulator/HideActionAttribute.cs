using System;

namespace LevelEditor.Manipulator
{
	/// <summary>
	/// Hide action.
	/// </summary>
	public class HideActionAttribute : Attribute
	{
		/// <summary>
		/// A marker whose presence alone matters; it carries no data.
		/// </summary>
		public HideActionAttribute()
		{
		}
	}
}
