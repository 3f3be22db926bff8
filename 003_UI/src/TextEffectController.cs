/*
 * Turns off, and back on, the Shadow and Outline effects on this GameObject, which
 * ScoreTextUpdater does around a score roll-up.
 */
using UnityEngine;
using UnityEngine.UI;

public sealed class TextEffectController : MonoBehaviour
{
    private Shadow shadow;
    private Outline outline;

    public void Show()
    {
        SetEnabled(shadow, true);
        SetEnabled(outline, true);
    }

    public void Hide()
    {
        SetEnabled(shadow, false);
        SetEnabled(outline, false);
    }

    void Awake()
    {
        // Outline derives from Shadow, so GetComponent<Shadow> could return an Outline; the
        // exact-type match picks a plain Shadow.
        shadow = System.Array.Find(GetComponents<Shadow>(), s => s.GetType() == typeof(Shadow));
        outline = GetComponent<Outline>();
    }
    
    void SetEnabled(Shadow component, bool enable)
    {
        if (component != null)
        {
            component.enabled = enable;
        }
    }
}
