/*
 * An Image that filters UI raycasts: if holeRect is set, only points outside that rectangle count
 * as hits; otherwise the Image's own alpha test decides.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlphaBasedRaycastTarget : Image, ICanvasRaycastFilter
{
    public RectTransform holeRect;

    protected override void Start()
    {
        base.Start();
        // Pixels with alpha below 0.1 no longer take hits in the base test.
        alphaHitTestMinimumThreshold = 0.1f;
    }

    public override bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
    {
        if (holeRect != null)
        {
            return !RectTransformUtility.RectangleContainsScreenPoint(holeRect, screenPoint, eventCamera);
        }
        return base.IsRaycastLocationValid(screenPoint, eventCamera);
    }
}
