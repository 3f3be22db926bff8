// Stand-in for the Storekit billing plugin's C# layer (beside the plugin interfaces this tree holds); its native side is stubs/Sdks/Storekit.
namespace Velvovik.Core.Context.Models
{
    /// <summary>
    /// A message from the native plugin: its name, data and how serious it is.
    /// </summary>
    public class PluginEvent
    {
        public PluginEvent(string name, string data, LogSeverity severity)
        {
            this.Name = name;
            this.Data = data;
            this.Severity = severity;
        }

        public string Name { get; private set; }

        public string Data { get; private set; }

        public LogSeverity Severity { get; private set; }
    }
}
