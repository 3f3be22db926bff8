/*
 * Holds scene names and their paths, for example MAP is the compile-time string "Scenes/Map". The
 * paths spell the folder out as a literal, so changing SCENES_PATH alone leaves them unchanged.
 */
namespace StringConstants
{
  public static class Scenes
  {
    private const string SCENES_PATH = "Scenes/";
    public const string MAP_NAME = "Map";
    public const string LEVEL_NAME = "Level";
    public const string BOSS_LEVEL_NAME = "BossLevel";
    public const string SPLASH_NAME = "Splash";
    public const string MAP = "Scenes/" + "Map";
    public const string LEVEL = "Scenes/" + "Level";
    public const string BOSS_LEVEL = "Scenes/" + "BossLevel";
    public const string SPLASH = "Scenes/" + "Splash";
  }
}
