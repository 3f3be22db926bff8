/*
 * Holds a single permission, FriendList, which is therefore also the default value 0.
 */
namespace Social
{
  public enum FBPermission
  {
    FriendList,
  }
}
