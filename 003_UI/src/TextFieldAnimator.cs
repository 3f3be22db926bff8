/*
 * Shows a number in a Text that moves from the previous value toward a target. The blend is set by
 * lerpAmount, which is changed from outside, and Update applies it every frame. SetTargetNumber
 * reports whether the target changed, and the first real value is shown at once. Disabling the
 * component snaps the text to the target.
 */
using UnityEngine;
using UnityEngine.UI;
using Util;

public class TextFieldAnimator : MonoBehaviour
{
    [SerializeField] public Text textField;
    [SerializeField] string format;
    [SerializeField, Range(0, 1), Tooltip("Controls the %amount the display is towards the new Amount,make sure to enable/disable this component when you are start/finish the animation")] float lerpAmount;

    long previousNumber;
    /// <summary>
    /// -1 marks that no target has been set yet, so a real value of -1 would also be treated as
    /// unset.
    /// </summary>
    long targetNumber = -1;

    public long TargetNumber => targetNumber;
    public long PreviousNumber => previousNumber;

    public void SetText(long value)
    {
        textField.text = string.Format(format, value);
    }

    public bool SetTargetNumber(long value)
    {
        bool changed = targetNumber != value;
        if (changed)
        {
            if (targetNumber == -1)
            {
                previousNumber = targetNumber = value;
                SetText(targetNumber);
            }
            else
            {
                previousNumber = targetNumber;
                targetNumber = value;
                // Resetting the blend makes the display restart from the old target before it
                // moves to the new one.
                lerpAmount = 0;
            }
        }
        return changed;
    }

    /// <summary>
    /// Unity does not call OnDisable on a component that is already disabled, so here it is called
    /// directly to snap the text.
    /// </summary>
    public void DisableAndSetTextToTargetValue()
    {
        if (enabled)
        {
            enabled = false;
        }
        else
        {
            OnDisable();
        }
    }

    void Update()
    {
        SetText(previousNumber.Lerp(targetNumber, lerpAmount));
    }

    private void OnDisable()
    {
        if (gameObject != null)
        {
            // Setting lerpAmount to 1 keeps any later Update on the target value.
            lerpAmount = 1;
            SetText(targetNumber);
        }
    }
    
    private void OnValidate()
    {
        // In the editor, inspector changes leave the component disabled, so Update runs only after
        // some code enables it.
        enabled = false;
    }

    public Text GetTextField { get { return textField; } }
}
