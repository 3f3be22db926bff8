/*
 * Names two asynchronous operations by string, one for friends' map data and one for friends'
 * level data.
 */
namespace StringConstants
{
  public static class AsyncOps
  {
    public const string FRIEND_MAP_DATA = "GetFriendsMapDataOp";
    public const string FRIEND_LEVEL_DATA = "GetFriendsLevelDataOp";
  }
}
