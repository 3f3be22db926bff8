/*
 * Singleton holding the current level's filename and level data string.
 */
using Util;

namespace LevelEditor
{
	public class LevelEditorState : SingletonBehaviour<LevelEditorState>
	{
		public string LevelFilename { get; set; }
		public string LevelData { get; set; }
	}
}
