/*
 * Receives PluginEvent notifications from the plugin context.
 */
using Velvovik.Core.Context.Models;

namespace Velvovik.Core.Context
{
    public interface IPluginContextListener
    {
        void OnEventReceived(PluginEvent e);
    }

}
