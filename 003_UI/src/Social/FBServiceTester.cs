/*
 * Test buttons for FBService, each fetching the service from the GlobalState registry and calling
 * one method with null, default data or a fixed callback. Friend lists are written to the log, and
 * a downloaded friend picture is shown on an Image among this object's children.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Util;
using Service;

namespace Social
{
  public class FBServiceTester : MonoBehaviour
  {
    public void TestLogin()
    {
      SingletonBehaviour<GlobalState>.Instance.
        Services.Get<FBService>().
        LoginWithReadPermissions(null);
    }
    public void TestGameFriends()
    {
      SingletonBehaviour<GlobalState>.Instance.
        Services.Get<FBService>().
        GetGameFriends(FriendsCallback);
    }
    public void TestInvitableFriends()
    { 
      SingletonBehaviour<GlobalState>.Instance.
        Services.Get<FBService>().
        GetInvitableFriends(FriendsCallback);
    }
    public void TestPicture(string friend)
    {
      SingletonBehaviour<GlobalState>.Instance.
        Services.Get<FBService>().
        DownloadPictureForFriend(friend, PictureCallback);
    }
    public void TestFeedShare()
    {
      // The share data is default-constructed, so every field holds its type's default value.
      SingletonBehaviour<GlobalState>.Instance.
        Services.Get<FBService>().
        FeedShare(default(FBFeedShareData));
    }
    public void TestAppRequest()
    {
      SingletonBehaviour<GlobalState>.Instance.
        Services.Get<FBService>().
        AppRequest(default(FBAppRequestData), true);
    }
    void FriendsCallback(List<FBFriendBaseInfo> friends)
    {
      foreach(FBFriendBaseInfo friend in friends)
      {
        Debug.Log("friend = " + friend); 
      }
    }

    void PictureCallback(string id, Texture texture)
    {
      // Only active Images are searched, and the last one that is not on this GameObject is the
      // one used.
      Image[] images = GetComponentsInChildren<Image>(false);
      Image image = null; 
      foreach(var child in images)
      {
        if(child.gameObject != gameObject)
        {
          image = child;
      }
      }
      // Casts the texture to Texture2D and makes a sprite that covers all of it, with the pivot at
      // the bottom-left corner because the pivot vector is zero.
      image.sprite = Sprite.Create((Texture2D)texture, new Rect(0, 0, texture.width, texture.height), new Vector2());
    }
  }
}
