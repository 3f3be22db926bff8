/*
 * Pushes a spotlight and a rectangle into the lightbox material every frame, also in the editor
 * because of ExecuteInEditMode. The rectangle comes from the squareMask's world corners when one
 * is set; otherwise from an inspector Rect picked by device flags and screen orientation. With
 * forceRaycastTarget and a mask, the mask's RectTransform becomes the hole of an
 * AlphaBasedRaycastTarget, so input passes through it.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class LightboxHandler : MonoBehaviour
{
    [SerializeField]
    private Material lightboxMaterial;
    [SerializeField]
    private Image squareMask;
    [SerializeField]
    private Transform[] spotlightPositions;
    [SerializeField]
    private float spotlightRadius = 0.4f;
    [SerializeField]
    private Rect portraitRect;

    [SerializeField]
    private Rect landscapeRect;

    [SerializeField]
    private float landscapeSpotlightRadius = 0.4f;

    [SerializeField]
    private Rect iPhoneXRect;

    [SerializeField]
    private Rect GooglePixelXLRect;

    private Vector2 topLeftPoint;
    private Vector2 bottomRightPoint;

    [SerializeField]
    private bool forceRaycastTarget;

    private void Start()
    {
        UpdateShaderParameters();
        if (!forceRaycastTarget)
        {
            // Unless forced, the overlay stops blocking input entirely.
            GetComponent<Image>().raycastTarget = false;
        }
    }

    private void Update()
    {
        // Re-sent every frame so moving spotlight targets and masks stay in sync.
        UpdateShaderParameters();
    }

    private void UpdateShaderParameters()
    {
        // Only the first spotlight position is used; further entries are ignored.
        if (spotlightPositions.Length != 0)
        {
            lightboxMaterial.SetVector("_FocusPos", new Vector4(spotlightPositions[0].position.x, spotlightPositions[0].position.y));
        }
        else
        {
            // With no spotlight, a constant vector is sent in place of a position.
            lightboxMaterial.SetVector("_FocusPos", new Vector4(999, 999, 999, 999));
        }

        lightboxMaterial.SetFloat("_FocusRadius", spotlightRadius);

        if (squareMask != null)
        {
            var corners = new Vector3[4];
            squareMask.rectTransform.GetWorldCorners(corners);
            // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so corners
            // (-1,-2),(-1,2),(1,2),(1,-2) give topLeft (-1,2) and bottomRight (1,-2).
            topLeftPoint.Set(corners[0].x, corners[1].y);
            bottomRightPoint.Set(corners[2].x, corners[3].y);
        }
        else if (GPXL.runningOnGooglePixel)
        {
            topLeftPoint.Set(GooglePixelXLRect.x, GooglePixelXLRect.y);
            // The Rect's width and height are read as the second corner's x and y, with y negated:
            // Rect(-0.5,0.8,0.5,0.8) gives (-0.5,0.8) and (0.5,-0.8).
            bottomRightPoint.Set(GooglePixelXLRect.width, GooglePixelXLRect.height * -1);
        }
        else if (iPhoneXAssetHandler.runningOnIphoneXFamily)
        {
            topLeftPoint.Set(iPhoneXRect.x, iPhoneXRect.y);
            bottomRightPoint.Set(iPhoneXRect.width, iPhoneXRect.height * -1);
        }
        else if (DeviceOrientation.DeviceRotationListener.runningOnTablet)
        {
            // A square screen counts as landscape.
            if (Screen.width < Screen.height)
            {
                topLeftPoint.Set(portraitRect.x, portraitRect.y);
                bottomRightPoint.Set(portraitRect.width, portraitRect.height * -1);
            }
            else
            {
                topLeftPoint.Set(landscapeRect.x, landscapeRect.y);
                bottomRightPoint.Set(landscapeRect.width, landscapeRect.height * -1);
                // Overrides the radius set earlier, so it must stay after that call.
                lightboxMaterial.SetFloat("_FocusRadius", landscapeSpotlightRadius);
            }
        }
        else
        {
            topLeftPoint.Set(portraitRect.x, portraitRect.y);
            bottomRightPoint.Set(portraitRect.width, portraitRect.height * -1);
        }

        lightboxMaterial.SetVector("_TopLeftPoint", topLeftPoint);
        lightboxMaterial.SetVector("_BottomRightPoint", bottomRightPoint);

        if (forceRaycastTarget && squareMask != null)
        {
            // Reassigned every frame, so a mask swap is picked up at once.
            var alphaBasedRaycast = GetComponent<AlphaBasedRaycastTarget>();
            if (alphaBasedRaycast)
            {
                alphaBasedRaycast.holeRect = squareMask.GetComponent<RectTransform>();
            }
        }
    }
}
