/*
 * Moves this object under a registered transform once that registration exists. The target is the
 * transform itself when useTargetAsParent is set, and otherwise its parent canvas. The wait runs
 * as a coroutine on GlobalState rather than on this object. Destroying this object dispatches
 * MovedToCanvasEvent for its usage.
 */
using System.Collections;
using UnityEngine;
using Util;

public class MoveToRegisteredCanvas : BaseMoveToRegisteredTransform
{
	[SerializeField] private bool useTargetAsParent;

	public override void Move()
	{
		SingletonBehaviour<GlobalState>.Instance.RunCoroutine(MoveWhenReady());
	}

	public void Reset()
	{
		transform.SetParent(null, false);
	}

	private IEnumerator MoveWhenReady()
	{
		yield return new WaitUntil(() => GetRegisteredTransform() != null);

		var target = GetRegisteredTransform();

		var canvas = target.GetComponentInParent<Canvas>();
		if (!useTargetAsParent)
		{
			target = canvas.transform;
		}

		var myTransform = transform;
		myTransform.SetParent(target, false);
		if (canvas.renderMode != RenderMode.WorldSpace)
		{
			// On screen-space canvases, converts the inherited world position to screen
			// coordinates. If the canvas has no camera, Camera.main is used.
			var posScreen = (canvas.worldCamera ?? Camera.main).WorldToScreenPoint(myTransform.position);
			myTransform.position = posScreen;
		}
	}
	
	private void OnDestroy()
	{
		GlobalState.EventService.Dispatch(new MovedToCanvasEvent(usage));
	}
}
