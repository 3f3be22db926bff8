/*
 * Config for the Facebook logging-in popup, set to High priority.
 */
namespace UI.Popup
{
    public class FBLoggingInConfig : PopupConfig
    {
        public FBLoggingInConfig() {
            this.Type = PopupType.FBLoggingIn;
            this.Priority = PopupPriority.High;
        }
    }
}
