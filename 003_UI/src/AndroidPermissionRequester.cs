/*
 * RequestPermissions stores the given request code and results callback in fields and does nothing
 * else.
 */
using System;
using System.Collections.Generic;

public class AndroidPermissionRequester
{
    private int requestCode;
    private Action<Dictionary<string, bool>> resultsCallback;


    public void RequestPermissions(string[] permissionsToRequest, int requestCode, Action<Dictionary<string, bool>> callback)
    {
        this.requestCode = requestCode;
        this.resultsCallback = callback;
    }
}
