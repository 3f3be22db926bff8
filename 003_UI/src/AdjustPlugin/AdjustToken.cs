/*
 * Adjust app and event tokens, kept as compile-time string constants.
 */
namespace AdjustPlugin
{
    public static class AdjustToken
    {
        /// <summary>
        /// Const values are copied into calling code when it is compiled.
        /// </summary>
        public const string APP = "<ADJUST_APP_TOKEN>";
        public const string SALE = "<ADJUST_SALE_EVENT_TOKEN>";
        public const string SIGNUP = "<ADJUST_SIGNUP_EVENT_TOKEN>";
        public const string SIGNUP2 = "<ADJUST_SIGNUP2_EVENT_TOKEN>";//login_email
        public const string SOCIAL = "<ADJUST_SOCIAL_EVENT_TOKEN>";
    }
}
