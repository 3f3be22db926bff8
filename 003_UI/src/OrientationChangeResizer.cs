/*
 * Base class for components that call Resize once at Start. LateUpdate calls it again whenever
 * Screen.orientation differs from the last value seen. It also runs in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public abstract class OrientationChangeResizer : MonoBehaviour
{
	private ScreenOrientation previousOrientation;

	#region Change Resizer
	
	private void Awake()
	{
		previousOrientation = Screen.orientation;
	}

	protected virtual void Start()
	{
		Resize();
	}

	private void LateUpdate()
	{
		if (Screen.orientation != previousOrientation)
		{
			previousOrientation = Screen.orientation;
			Resize();
		}
	}
	
	#endregion

	protected abstract void Resize();
}
