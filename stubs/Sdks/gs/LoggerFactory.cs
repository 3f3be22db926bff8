// Stand-in for the game's backend client (gs): hands out one named logger per name or type.
using System;
using System.Collections.Generic;
using gs.log;

namespace gs
{
    public static class LoggerFactory
    {
        private static readonly Dictionary<string, Logger> loggers = new Dictionary<string, Logger>();

        public static Logger GetLogger(Type type)
        {
            return GetLogger(type == null ? "gs" : type.FullName);
        }

        public static Logger GetLogger(string name)
        {
            lock (loggers)
            {
                Logger logger;
                if (!loggers.TryGetValue(name ?? "gs", out logger))
                {
                    logger = new Logger(name);
                    loggers[name ?? "gs"] = logger;
                }
                return logger;
            }
        }
    }
}
