/*
 * Places a speech bubble over the progress bar, showing current progress against the current
 * threshold. Setup slides the bubble between two marker transforms by overall progress. On the
 * left half it mirrors the bubble, and it shifts the content so the tail points at that spot.
 */
using Service;
using UnityEngine;
using UnityEngine.UI;
using Util;

namespace LiveEvents.UI {
  public sealed class LiveEventProgressBubble : MonoBehaviour {
    [SerializeField]
    private Transform offsetContainer;

    [SerializeField]
    private RectTransform bubbleContainer;

    [SerializeField]
    private RectTransform textContainer;

    [SerializeField]
    private Localization.LocalizedText progressText;

    [SerializeField]
    private float bubbleTailOffset;

    [SerializeField]
    private Transform progressStartPosition;

    [SerializeField]
    private Transform progressEndPosition;

    private static Vector3 reverseScale = new Vector3(-1, 1, 1);

    public void Setup(int currentProgress, int threshold, float overallProgress) {
      progressText.text = GetFormattedProgress(currentProgress, threshold);

      Vector3 newLocalPosition = new Vector3(Mathf.Lerp(progressStartPosition.localPosition.x, progressEndPosition.localPosition.x, overallProgress), 0, 0);
      // An unchanged position needs no new layout.
      if (newLocalPosition == transform.localPosition) {
        return;
      }

      transform.localPosition = newLocalPosition;
      // Forces layout so bubbleContainer's width is current before it is read.
      Canvas.ForceUpdateCanvases();

      float containerOffset = bubbleContainer.rect.width / 2;
      // Example: width 200 and tail 20 give an offset of 80 on the right half and -80 on the left,
      // moving the content 80 left or right.
      if (transform.localPosition.x < 0) {
        bubbleContainer.localScale = reverseScale;
        textContainer.localScale = reverseScale;
        containerOffset = -containerOffset + bubbleTailOffset;
      } else {
        bubbleContainer.localScale = Vector3.one;
        textContainer.localScale = Vector3.one;
        containerOffset -= bubbleTailOffset;
      }

      offsetContainer.localPosition = new Vector3(-containerOffset, offsetContainer.localPosition.y, offsetContainer.localPosition.z);
    }

    private string GetFormattedProgress(int currentProgress, int threshold) {
      // Thresholds up to 1,000,000 are shown in full with group separators, as in 1,250/5,000;
      // larger ones go through NumberUtil.FormatNumber. Current progress is always shown in full.
      var amount = threshold <= 1000000 ? threshold.ToString("N0") : NumberUtil.FormatNumber(threshold);
      return string.Format("{0}/{1}", currentProgress.ToString("N0"), amount);
    }
  }
}
