using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A simple type that updates UI Text when a state changes.
/// </summary>
[RequireComponent(typeof(Text))]
public class UITextUpdater : TextUpdater
{
    protected Text text;

    protected virtual void Start()
    {
        text = GetComponent<Text>();
        // The text component is fetched before the first draw. Until then, UpdateText does nothing
        // because text is null.
        UpdateText(Target);
    }

    protected override void UpdateText(Observable target)
    {
        if (text != null && target != null)
        {
            string result = BuildString();
            if (text.text != result)
            {
                text.text = result;
            }
        }
    }
}
