using gs;

namespace State
{
    /// <summary>
    /// A section that saves the player's state (GS.Api.Update) whenever it or one of its
    /// children changes. Unless a subclass names it, it is kept under its class name.
    /// </summary>
    public class PersistableStateHandler : StateHandler
    {
        private string key;

        public override string Key
        {
            get { return key ?? GetType().Name; }
            set { key = value; }
        }

        protected override void NotifyListenersCallback(Observable target)
        {
            GS.Api.Update();
            base.NotifyListenersCallback(target);
        }
    }
}
