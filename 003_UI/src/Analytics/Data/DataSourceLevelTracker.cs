using System;
using UnityEngine.SceneManagement;

namespace Analytics.Data
{
	/// <summary>
	/// Tells a data source when the player leaves a level: OnLeaveLevel fires when a level scene gives way to
	/// another scene. CheckScene notes whether the current scene is a level.
	/// </summary>
	public sealed class DataSourceLevelTracker
	{
		private bool inLevel;

		public event Action OnLeaveLevel;

		public DataSourceLevelTracker()
		{
			SceneManager.activeSceneChanged += (from, to) => CheckScene();
		}

		public void CheckScene()
		{
			string scene = SceneManager.GetActiveScene().name;
			bool nowInLevel = scene == "Level" || scene == "BossLevel";
			if (inLevel && !nowInLevel && OnLeaveLevel != null)
			{
				OnLeaveLevel();
			}
			inLevel = nowInLevel;
		}
	}
}
