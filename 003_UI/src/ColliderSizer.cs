using UnityEngine;
using Util;

/**Sizes the box collider to the rect of its transform. */
public class ColliderSizer : OrientationChangeResizer
{
    [SerializeField] private BoxCollider2D collider;

    protected override void Start()
    {
        FrameUtil.AtEndOfFrame(Resize);
    }

    protected override void Resize()
    {
        // Reads the rect one frame late, so the size and pivot are read after layout has settled.
        FrameUtil.OnNextFrame(() =>
        {
            RectTransform rectTransform = transform as RectTransform;
            Rect rect = rectTransform.rect;
            collider.size = new Vector2(rect.width, rect.height);
            Vector2 pivot = rectTransform.pivot;
            // Shifts the collider centre to the rect centre. With pivot (0,0) on a 100x50 rect the
            // offset is (50,25).
            float offsetX = 0.5f - pivot.x;
            float offsetY = 0.5f - pivot.y;
            collider.offset = new Vector2(rect.width * offsetX, rect.height * offsetY);
        });
    }
}
