/*
 * When dynamic FPS is enabled in config, sets the app's target frame rate while this object exists
 * and restores the previous rate on destroy.
 */
using UnityEngine;

public class ThrottleFPS : MonoBehaviour
{
	[SerializeField]
	private int targetFPS;

	private int oldTarget;

	void Start()
	{
		if (GlobalState.Instance.Config.performance.dynamicFPS)
		{
			oldTarget = Application.targetFrameRate;
			Application.targetFrameRate = targetFPS;
		}
	}

	void OnDestroy()
	{
		if (GlobalState.Instance.Config.performance.dynamicFPS)
		{
			Application.targetFrameRate = oldTarget;
		}
	}
}
