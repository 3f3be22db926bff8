/*
 * Contract for an action updated per frame and attached to GameObjects.
 */
using UnityEngine;

namespace Actions 
{
    public interface GameAction 
    {
        bool Done { get; }
        void Attach(GameObject target);
        void Detach(GameObject target);
        void Update();
    }

}
