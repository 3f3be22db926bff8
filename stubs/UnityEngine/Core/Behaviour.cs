// Stand-in for the Unity engine: UnityEngine.Behaviour (enabled raises OnEnable/OnDisable).
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get
            {
                return enabledFlag;
            }
            set
            {
                if (enabledFlag == value)
                {
                    return;
                }
                enabledFlag = value;
                if (gameObject == null || !awoken || !gameObject.activeInHierarchy)
                {
                    return;
                }
                if (value && !enableCalled)
                {
                    enableCalled = true;
                    Messages.Send(this, "OnEnable");
                }
                else if (!value && enableCalled)
                {
                    enableCalled = false;
                    Messages.Send(this, "OnDisable");
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return enabledFlag && gameObject.activeInHierarchy; }
        }

        internal override bool IsEnabled
        {
            get { return enabledFlag; }
        }
    }
}
