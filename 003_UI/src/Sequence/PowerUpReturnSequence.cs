using System.Collections;
using UnityEngine;

namespace Sequence
{
    /// <summary>
    /// An item that flies back from a used power-up to its jar; on arrival it reports the power-up
    /// of its colour returned and goes.
    /// </summary>
    public class PowerUpReturnSequence : MonoBehaviour
    {
        [SerializeField]
        private BubbleColor powerUpColor;

        [SerializeField]
        private Registry.TransformUsage target;

        [SerializeField]
        private float speed = 10f;

        public void Play()
        {
            this.StartCoroutine(this.Fly());
        }

        private IEnumerator Fly()
        {
            Transform destination = GlobalState.TransformService != null ? GlobalState.TransformService.Get(this.target) : null;
            while (destination != null && (this.transform.position - destination.position).sqrMagnitude > 0.0001f)
            {
                this.transform.position = Vector3.MoveTowards(this.transform.position, destination.position, this.speed * Time.deltaTime);
                yield return null;
            }
            GlobalState.EventService.Dispatch(new PowerUpReturnedEvent(this.powerUpColor));
            Destroy(this.gameObject);
        }
    }
}
