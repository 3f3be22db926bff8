// Stand-in setting for the Unity engine's web requests: points hosts the code names at this machine.
using System;
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
    public static class WebSettings
    {
        /// <summary>Host the code names -> base address on this machine, e.g. "http://127.0.0.1:8080".</summary>
        public static readonly Dictionary<string, string> HostRedirects = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The address a request really goes to, or null when it would leave this machine.</summary>
        internal static Uri Resolve(string url)
        {
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                return null;
            }
            string target;
            if (HostRedirects.TryGetValue(uri.Host, out target))
            {
                Uri to = new Uri(target);
                uri = new UriBuilder(uri) { Scheme = to.Scheme, Host = to.Host, Port = to.Port }.Uri;
            }
            return uri.IsLoopback ? uri : null;
        }
    }
}
