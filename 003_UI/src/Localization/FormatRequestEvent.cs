/*
 * A concrete UnityEvent type, so FormatRequest listeners can be assigned in the Inspector.
 */
using UnityEngine.Events;

namespace Localization
{
    [System.Serializable]
    public class FormatRequestEvent : UnityEvent<FormatRequest>
    {
    }
}
