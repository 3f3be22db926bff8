using System.Collections.Generic;
using UnityEngine;

namespace Social
{
	/// <summary>
	/// A Facebook friend who plays the game: the FB id and name, the downloaded picture (null until it arrives),
	/// the friend's highest level and score per level.
	/// </summary>
	public class FriendData
	{
		public string ID;
		public string Name;
		public Texture2D Image;
		public int MaxLevel;
		public Dictionary<int, long> LevelScores = new Dictionary<int, long>();

		public FriendData(string id, string name)
		{
			ID = id;
			Name = name;
		}
	}
}
