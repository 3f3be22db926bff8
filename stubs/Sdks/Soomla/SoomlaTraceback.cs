// Stand-in for the Soomla Traceback SDK: start-up finds the integrations and logs them (no crash service).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Soomla.Traceback
{
    public static class SoomlaTraceback
    {
        public static readonly List<NativeTracebackIntegration> Integrations = new List<NativeTracebackIntegration>();

        public static void InitializeWithUserId(string appKey, string userId)
        {
            Integrations.Clear();
            var types = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(a => { try { return a.GetTypes(); } catch { return new Type[0]; } })
                .Where(t => !t.IsAbstract && typeof(NativeTracebackIntegration).IsAssignableFrom(t));
            foreach (var type in types)
            {
                var integration = (NativeTracebackIntegration)Activator.CreateInstance(type, true);
                Integrations.Add(integration);
                Debug.Log("Traceback integration " + integration.GetIntegrationDisplayName() + " " + integration.GetIntegrationVersion());
            }
            Debug.Log("Traceback started for user " + userId);
        }
    }
}
