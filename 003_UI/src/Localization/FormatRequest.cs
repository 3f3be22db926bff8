/*
 * A text holder that is passed to event listeners, each of which may apply String.Format to the
 * current text in turn.
 */
using System;

namespace Localization
{
    public class FormatRequest
    {
        public FormatRequest(string unformatedString)
        {
            Text = unformatedString;
        }

        public string Text { get; private set; }

        public void Format(params object[] args)
        {
            Text = String.Format(Text, args);
        }
    }
}
