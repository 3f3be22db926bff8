/*
 * Holds Resources folder prefixes and one asset name. Every folder constant ends in a slash, so an
 * asset name can be appended directly: POPUPS + "Settings" gives "Popups/Settings".
 */
namespace StringConstants
{
  public static class ResourcesAssets
  {
    public const string END_OF_CONTENT_LEVEL_DATA = "EndOfContentLevels";
    public const string FACTORIES = "Factories/";
    public const string LIVE_EVENTS = "LiveEvents/";
    /// <summary>
    /// The LiveEvents subfolders repeat the LIVE_EVENTS text as literals, so renaming that folder
    /// means editing all five constants.
    /// </summary>
    public const string LIVE_EVENTS_BADGES = "LiveEvents/Badges/";
    public const string LIVE_EVENTS_POPUPMODIFIERS = "LiveEvents/PopupModifiers/";
    public const string LIVE_EVENTS_DRIVERS = "LiveEvents/Drivers/";
    public const string LIVE_EVENTS_PROGRESSBAR = "LiveEvents/ProgressBar/";
    public const string MAP = "Map/";
    public const string MAP_CHUNKS = "MapChunks/";
    public const string POPUPS = "Popups/";
    public const string Localization = "Localization/";
    public const string THEMES = "Themes/";
    public const string TUTORIALS = "Tutorials/";
  }
}
