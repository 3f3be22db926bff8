// Stand-in for the Adjust attribution SDK (com.adjust.sdk): records the session parameters, the start and the tracked events.
using System.Collections.Generic;

namespace com.adjust.sdk
{
    public enum AdjustEnvironment
    {
        Sandbox,
        Production
    }

    public enum AdjustLogLevel
    {
        Verbose,
        Debug,
        Info,
        Warn,
        Error,
        Assert,
        Suppress
    }

    public class AdjustConfig
    {
        /// <summary>
        /// The allowSuppressLogLevel argument is ignored here. In the Adjust SDK it lets
        /// setLogLevel(AdjustLogLevel.Suppress) silence logging.
        /// </summary>
        public AdjustConfig(string appToken, AdjustEnvironment environment, bool allowSuppressLogLevel)
        {
            this.AppToken = appToken;
            this.Environment = environment;
        }

        public string AppToken { get; private set; }

        public AdjustEnvironment Environment { get; private set; }

        public AdjustLogLevel LogLevel { get; private set; }

        public void setLogLevel(AdjustLogLevel logLevel)
        {
            this.LogLevel = logLevel;
        }
    }

    public class AdjustEvent
    {
        public AdjustEvent(string eventToken)
        {
            this.EventToken = eventToken;
        }

        public string EventToken { get; private set; }

        public string TransactionId { get; private set; }

        public void setTransactionId(string transactionId)
        {
            this.TransactionId = transactionId;
        }
    }

    public static class Adjust
    {
        public static readonly Dictionary<string, string> SessionParameters = new Dictionary<string, string>();
        public static readonly List<AdjustEvent> TrackedEvents = new List<AdjustEvent>();

        public static AdjustConfig StartedWith { get; private set; }

        public static void addSessionCallbackParameter(string key, string value)
        {
            SessionParameters[key] = value;
        }

        /// <summary>
        /// Only keeps the config and tracks nothing, whereas the SDK starts its session tracking
        /// here.
        /// </summary>
        public static void start(AdjustConfig config)
        {
            StartedWith = config;
        }

        public static void trackEvent(AdjustEvent adjustEvent)
        {
            TrackedEvents.Add(adjustEvent);
        }
    }
}
