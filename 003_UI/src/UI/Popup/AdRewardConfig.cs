/*
 * Lists six ad reward contexts; PreLevel, value 0, is the default.
 */
namespace UI.Popup
{
  public enum AdRewardConfig
  {
    PreLevel,
    OutOfMoves,
    OutOfLives,
    OutOfMovesSideContent,
    PreLevelSideContent,
    OutOfHeartsSideContent,
  }
}
