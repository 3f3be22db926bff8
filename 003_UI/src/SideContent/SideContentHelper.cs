/*
 * Converts side-content level numbers to step numbers and to level asset names from the config.
 */
using UnityEngine;
using Util;

namespace SideContent {
	public static class SideContentHelper {

		public static string AssetNameForLevel(int levelNumber) {
			int nonOffsetLevelNumber = NonOffsetLevelNumber(levelNumber);
			int index = nonOffsetLevelNumber - 1;
			return SingletonBehaviour<GlobalState>.Instance.Config.liveEvent.sideContentEventConfig.levels[index];
		}

		public static int NonOffsetLevelNumber(int levelNumber) {
			// A negative number has levelOffset subtracted, which undoes the addition in
			// SideContentMapButton. A non-negative number is returned unchanged.
			return levelNumber >= 0 ? levelNumber : levelNumber + (-SideContentLevel.levelOffset);
		}
	}
}
