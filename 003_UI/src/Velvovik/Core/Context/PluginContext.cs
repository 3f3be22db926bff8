// Stand-in for the Storekit billing plugin's C# layer (beside the plugin interfaces this tree holds); its native side is stubs/Sdks/Storekit.
using Velvovik.Core.Context.Models;

namespace Velvovik.Core.Context
{
    /// <summary>
    /// Carries the native plugin's messages to the one listener of the plugin.
    /// </summary>
    public class PluginContext
    {
        private readonly IPluginContextListener listener;

        public PluginContext(IPluginContextListener listener)
        {
            this.listener = listener;
        }

        public void Send(PluginEvent e)
        {
            if (this.listener != null)
            {
                this.listener.OnEventReceived(e);
            }
        }
    }
}
