/*
 * Button hook that stores a connect callback and, when pressed, runs a Facebook connection test
 * and login with it.
 */
using System;
using Social;
using UnityEngine;

public class FacebookConnectEntry : MonoBehaviour
{
    private Action<bool> onConnect;
    
    public void Initialize(Action<bool> connectCallback)
    {
    	onConnect = connectCallback;
    }
    
    public void PressConnect()
    {
    	FBHelper.TestConnectionAndLogin(gameObject, onConnect);
    }
}
