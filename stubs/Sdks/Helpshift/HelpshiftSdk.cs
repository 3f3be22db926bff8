// Stand-in for the Helpshift support SDK: install and the FAQ screen, which here only records that it was asked for.
using System.Collections.Generic;

namespace Helpshift
{
    public class HelpshiftSdk
    {
        private static readonly HelpshiftSdk instance = new HelpshiftSdk();

        public static HelpshiftSdk getInstance()
        {
            return instance;
        }

        public bool Installed { get; private set; }

        /// <summary>How many times the FAQ screen was asked for.</summary>
        public int FaqsShown { get; private set; }

        public void install(string apiKey, string domainName, string appId, Dictionary<string, object> configMap)
        {
            this.Installed = true;
        }

        public void showFAQs(Dictionary<string, object> configMap)
        {
            this.FaqsShown++;
        }
    }
}
