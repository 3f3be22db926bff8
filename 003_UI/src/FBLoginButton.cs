/*
 * Facebook login button that passes its own object to the FBHelper connection check.
 */
using Social;
using UnityEngine;
using Util;
using Service;

public class FBLoginButton : HidingFBButton
{
    public void Login()
    {
        FBHelper.TestConnectionAndLogin(gameObject);
    }
}
