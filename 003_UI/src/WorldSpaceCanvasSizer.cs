/*
 * Widens a world-space RectTransform so content laid out for a reference size still fills screens
 * of other shapes, recomputing on start, on orientation events from the shared event service, and
 * whenever Resize is called.
 */
using UnityEngine;

using Service;
using DeviceOrientation;

// This class is used for world space UI that needs to be expand to cover the entire screen.
// One example is a background image that can't cover the entire screen without it being stretched.
public class WorldSpaceCanvasSizer : OrientationChangeResizer
{
	[SerializeField]
	private int referenceWidth;
	[SerializeField]
	private int referenceHeight;

    private bool onStart = true;

	protected override void Start()
	{
        // Forces the first Resize to apply even when the screen already matches the reference
        // ratio.
        onStart = true;
        base.Start();
        if (Util.SingletonBehaviour<GlobalState>.Instance != null)
        {
            // Subscribes only when GlobalState exists, and OnDestroy unsubscribes under the same
            // condition.
            GlobalState.EventService.AddEventHandler<DeviceRotationEvent> (SetLayoutByOrientation);
        }
	}

    void OnDestroy()
    {
        if (Util.SingletonBehaviour<GlobalState>.Instance != null)
        {
            GlobalState.EventService.RemoveEventHandler<DeviceRotationEvent>(SetLayoutByOrientation);
        }
    }

    void SetLayoutByOrientation(DeviceRotationEvent rotationEvent)
    {
        // iOS8 update... sometimes we do not get a transform event on Start. Device orientation event will be our new queue.
        // Let's trigger the resize for a couple frames to make sure we're grabbing the right transform size
        Util.FrameUtil.OnNextFrame(Resize);
        Util.FrameUtil.AfterDelay(0.1f, Resize);
        Util.FrameUtil.AfterDelay(0.2f, Resize);
        Util.FrameUtil.AfterDelay(0.3f, Resize);
    }

	protected override void Resize()
	{
        float referenceRatio = (float)referenceHeight / (float)referenceWidth;
        float currentRatio = (float)Screen.height / (float)Screen.width;

        if (Mathf.Approximately(referenceRatio, currentRatio) == false || onStart)
        {
            onStart = false;

            // Example: reference 1080x1920 (ratio 1.778) on a 1536x2048 screen (ratio 1.333) gives
            // a scaling ratio of 1.333 and a width of 1440; only the width changes.
            float scalingRatio = referenceRatio / currentRatio;

            float newRectSize = referenceWidth * scalingRatio;

            // Requires a RectTransform, since the cast gives null otherwise.
            var rect = transform as RectTransform;
            rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, newRectSize);
        }
	}
}
