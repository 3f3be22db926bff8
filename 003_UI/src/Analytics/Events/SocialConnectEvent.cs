/*
 * Builds a social connect event from a user-data dictionary. It extracts the email, birthday and
 * name, a one-letter gender, and a Facebook Graph picture URL built from the id entry.
 */
using System.Collections.Generic;

namespace Analytics.Events
{
    public class SocialConnectEvent : SocialEvent
    {
        public readonly string email;
        public readonly string birthday;
        public readonly string gender;
        public readonly string name;
        public readonly string pictureUrl;

        public SocialConnectEvent(Dictionary<string, object> userData, string socialRef) : base(socialRef)
        {
            email = GetStringFromData("email", userData);
            birthday = GetStringFromData("birthday", userData);
            name = GetStringFromData("name", userData);
            var tempGender = GetStringFromData("gender", userData);
            if (!string.IsNullOrEmpty(tempGender))
            {
                // Keeps only the first character, upper-cased, so female becomes F; a missing or
                // empty gender leaves the field null.
                gender = tempGender[0].ToString().ToUpper();
            }
            pictureUrl = string.Format("https://graph.facebook.com/{0}/picture?type=small", GetStringFromData("id", userData));
        }

        private static string GetStringFromData(string key, Dictionary<string, object> data)
        {
            object value;
            // A missing key gives an empty string and a present non-string value gives null; the
            // dictionary itself must not be null.
            return data.TryGetValue(key, out value) ? value as string : string.Empty;
        }
    }
}
