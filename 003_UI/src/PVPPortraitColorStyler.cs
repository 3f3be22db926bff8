/*
 * Shows the enrolled player's ordinal rank and portrait, then colors the banner, its border and
 * the frame by place. An empty firstPlaceColors array selects single-color mode, where one color
 * per top-three place is applied to all three images. Otherwise each place uses its own color
 * array, which also sets backgroundPlace.
 */
using UnityEngine;
using UnityEngine.UI;

public class PVPPortraitColorStyler : MonoBehaviour
{
    [SerializeField]
    private Text positionText;

    [SerializeField]
    private Image banner;

    [SerializeField]
    private Image borderBanner;

    [SerializeField]
    private Image frame;

    [SerializeField]
    private Image portraitImage;

    [SerializeField]
    private Image backgroundPlace;

    /// <summary>
    /// Single-color mode reads firstPlaceColor, secondPlaceColor and thridPlaceColor, and only when
    /// firstPlaceColors is empty.
    /// </summary>
    [SerializeField]
    private Color firstPlaceColor;

    [SerializeField]
    private Color secondPlaceColor;

    [SerializeField]
    private Color thridPlaceColor;

    /// <summary>
    /// A non-empty array needs at least four entries, read in order as banner, border, frame and
    /// background. When firstPlaceColors is non-empty, secondPlaceColors and thridPlaceColors are
    /// indexed the same way and must also hold four.
    /// </summary>
    [SerializeField]
    private Color[] firstPlaceColors;

    [SerializeField]
    private Color[] secondPlaceColors;

    [SerializeField]
    private Color[] thridPlaceColors;

    private void Start()
    {
        this.positionText.text = GlobalState.PVPService.User.OrdinalPosition;
        this.portraitImage.sprite = GlobalState.PVPService.GetPVPPortrait(GlobalState.PVPService.User);

        // The mode is chosen by firstPlaceColors alone.
        if (this.firstPlaceColors.Length == 0)
        {
            Color color;

            long place = GlobalState.PVPService.User.Position;

            if (place >= 1 && place <= 3)
            {
                // Position is one-based here; subtracting 1 maps place 2, for example, to case 1
                // and secondPlaceColor.
                switch (place - 1)
                {
                    case 0:
                        color = this.firstPlaceColor;
                        break;
                    case 1:
                        color = this.secondPlaceColor;
                        break;
                    case 2:
                        color = this.thridPlaceColor;
                        break;
                    default:
                        color = this.banner.color;
                        break;
                }
            }
            else
            {
                // Outside the top three, the banner's existing color is used, so the border and
                // frame are set to match the banner.
                color = this.banner.color;
            }

            this.banner.color = color;
            this.borderBanner.color = color;
            this.frame.color = color;
        }
        else
        {
            Color bannerMain;
            Color bannerBorder;
            Color frameColor;
            Color backgroundColor;

            long place = GlobalState.PVPService.User.Position;

            if (place >= 1 && place <= 3)
            {
                // Each case reads its place's array by fixed index, so a shorter array throws
                // IndexOutOfRangeException.
                switch (place - 1)
                {
                    case 0:
                        bannerMain = this.firstPlaceColors[0];
                        bannerBorder = this.firstPlaceColors[1];
                        frameColor = this.firstPlaceColors[2];
                        backgroundColor = this.firstPlaceColors[3];
                        break;
                    case 1:
                        bannerMain = this.secondPlaceColors[0];
                        bannerBorder = this.secondPlaceColors[1];
                        frameColor = this.secondPlaceColors[2];
                        backgroundColor = this.secondPlaceColors[3];
                        break;
                    case 2:
                        bannerMain = this.thridPlaceColors[0];
                        bannerBorder = this.thridPlaceColors[1];
                        frameColor = this.thridPlaceColors[2];
                        backgroundColor = this.thridPlaceColors[3];
                        break;
                    default:
                        bannerMain = this.banner.color;
                        bannerBorder = this.borderBanner.color;
                        frameColor = this.frame.color;
                        backgroundColor = this.backgroundPlace.color;
                        break;
                }
            }
            else
            {
                // Outside the top three, each image is given back its own current color, so
                // nothing changes.
                bannerMain = this.banner.color;
                bannerBorder = this.borderBanner.color;
                frameColor = this.frame.color;
                backgroundColor = this.backgroundPlace.color;
            }

            this.banner.color = bannerMain;
            this.borderBanner.color = bannerBorder;
            this.frame.color = frameColor;
            this.backgroundPlace.color = backgroundColor;
        }
    }
}
