/*
 * Keeps this object only while the bronze quest's collected and complete flags both match the
 * serialized values.
 */
using Questing;
using UnityEngine;

public sealed class TutorialChestDestroyCheck : MonoBehaviour
{
    [SerializeField]
    private bool collected;

    [SerializeField]
    private bool complete;

    public void Start()
    {
        Quest bronze = GlobalState.QuestService.Quests[QuestRatingType.Bronze];
        if ((bronze.Collected != collected) || (bronze.Complete != complete))
        {
            Destroy(gameObject);
        }
    }
}
