/*
 * Serializable pair of a level number and its level type.
 */
using System;
namespace Model
{
	[Serializable]
	public class LevelInfo
	{
		public int Number;

		public LevelType Type;
	}
}
