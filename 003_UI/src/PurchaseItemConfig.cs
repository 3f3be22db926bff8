/*
 * Fills a purchase item view with a base sprite, an optional center sprite and a label; when a
 * center sprite is given the label moves to x 0, otherwise the center image is hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class PurchaseItemConfig : MonoBehaviour
{
    [SerializeField] private Image BaseImage;
    [SerializeField] private Image CenterImage;
    [SerializeField] private Text Text;

    public void Setup(Sprite baseImage, Sprite centerImage, string text)
    {
        if (centerImage == null)
        {
            CenterImage.enabled = false;
        }
        else
        {
            CenterImage.sprite = centerImage;
            CenterImage.enabled = true;
            this.Text.transform.localPosition = new Vector3(0, this.Text.transform.localPosition.y);
        }
        this.BaseImage.sprite = baseImage;
        this.Text.text = text;
    }
}
