using UnityEngine;

/// <summary>
/// The character beside the launcher. At a win it starts the bubble party: its animator plays the
/// party animation.
/// </summary>
public class LauncherCharacterController : MonoBehaviour
{
    private const string BUBBLE_PARTY_TRIGGER = "BubbleParty";

    [SerializeField]
    private Animator animator;

    public void StartBubbleParty()
    {
        if (this.animator == null)
        {
            this.animator = GetComponent<Animator>();
        }

        if (this.animator != null)
        {
            this.animator.SetTrigger(BUBBLE_PARTY_TRIGGER);
        }
    }
}
