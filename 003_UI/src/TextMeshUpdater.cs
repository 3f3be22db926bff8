/*
 * Shows BuildString's result on this object's required TextMesh whenever UpdateText runs.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class TextMeshUpdater : TextUpdater
{
	protected TextMesh text;
    
    protected virtual void Start()
    {
		text = GetComponent<TextMesh>();
    }

	protected override void UpdateText(Observable target)
	{
        // Skips updates that arrive before Start has cached the TextMesh, or that have no target.
        if (text != null && target != null)
            text.text = BuildString();
    }
}
