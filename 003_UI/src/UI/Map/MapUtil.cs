/*
 * Maps a level to its world by rounding level / LEVELS_PER_MAP up, with world 1 as the minimum.
 */
namespace UI.Map
{
	public static class MapUtil
	{
		public static int WorldForLevel(int levelNumber)
		{
			var worldNumber = levelNumber/MapChunkDefinition.LEVELS_PER_MAP;
			
			// With L levels per map, level L gives world 1 and level L+1 gives world 2.
			if (levelNumber%MapChunkDefinition.LEVELS_PER_MAP != 0)
			{
				worldNumber++;
			}
			
			if (worldNumber == 0)
			{
				worldNumber = 1;
			}
			
			return worldNumber;
		}
	}
}
