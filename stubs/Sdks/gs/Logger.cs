// Stand-in for the game's backend client (gs): a named logger that writes through UnityEngine.Debug.
using System;

namespace gs.log
{
    public class Logger
    {
        private readonly string name;

        public Logger(string name)
        {
            this.name = name ?? "gs";
        }

        public string Name
        {
            get { return this.name; }
        }

        public void Debug(string message, params object[] args)
        {
            UnityEngine.Debug.Log(this.Format("DEBUG", message, args));
        }

        public void Info(string message, params object[] args)
        {
            UnityEngine.Debug.Log(this.Format("INFO", message, args));
        }

        public void Warn(string message, params object[] args)
        {
            UnityEngine.Debug.LogWarning(this.Format("WARN", message, args));
        }

        public void Error(string message, params object[] args)
        {
            UnityEngine.Debug.LogError(this.Format("ERROR", message, args));
        }

        /// <summary>
        /// Every level, Debug included, is written without filtering. Args that do not fit the
        /// placeholders are appended after the message instead of throwing.
        /// </summary>
        private string Format(string level, string message, object[] args)
        {
            string text = message ?? string.Empty;
            if (args != null && args.Length > 0)
            {
                try
                {
                    text = string.Format(text, args);
                }
                catch (FormatException)
                {
                    text = text + " " + string.Join(", ", args);
                }
            }
            return "[" + level + "] " + this.name + ": " + text;
        }
    }
}
