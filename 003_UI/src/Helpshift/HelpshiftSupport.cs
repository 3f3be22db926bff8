/*
 * Shows support FAQs through the Helpshift SDK's shared instance: the constructor installs it, and
 * ShowFaqs opens the FAQ screen.
 */
using Service;

namespace Helpshift
{
    /// <summary>
    /// HelpshiftService over the Helpshift SDK: installs it once and opens its FAQ screen.
    /// </summary>
    public sealed class HelpshiftSupport : HelpshiftService, SharedService
    {
        private const string API_KEY = "YOUR_HELPSHIFT_API_KEY";
        private const string DOMAIN = "YOUR_HELPSHIFT_DOMAIN";
        private const string APP_ID = "YOUR_HELPSHIFT_APP_ID";

        private readonly HelpshiftSdk sdk;

        public HelpshiftSupport()
        {
            this.sdk = HelpshiftSdk.getInstance();
            // The API key, domain and app id constants go to install with an empty options
            // dictionary.
            this.sdk.install(API_KEY, DOMAIN, APP_ID, new System.Collections.Generic.Dictionary<string, object>());
        }

        public void ShowFaqs()
        {
            // The FAQ screen is opened with an empty options dictionary.
            this.sdk.showFAQs(new System.Collections.Generic.Dictionary<string, object>());
        }
    }
}
