using UnityEngine;
using Localization;

namespace LiveEvents.UI
{
		/// <summary>
		/// Places a progress bubble along a bar between two anchors and flips it so its tail points
		/// at the current position.
		/// </summary>
		public sealed class LiveEventProgressBubble : MonoBehaviour
		{
				private static Vector3 reverseScale = new Vector3(-1f, 1f, 1f);
				[SerializeField] private Transform offsetContainer;
				[SerializeField] private RectTransform bubbleContainer;
				[SerializeField] private RectTransform textContainer;
				[SerializeField] private LocalizedText progressText;
				[SerializeField] private float bubbleTailOffset;
				[SerializeField] private Transform progressStartPosition;
				[SerializeField] private Transform progressEndPosition;

				/// <summary>
				/// overallProgress is a 0..1 fraction, e.g. 0.25 puts the bubble a quarter of the
				/// way from the start anchor to the end anchor.
				/// </summary>
				public void Setup(int currentProgress, int threshold, float overallProgress)
				{
						//Text
						this.progressText.text = this.GetFormattedProgress (currentProgress, threshold);


						var newLocalPosition = new Vector3 ();
						//Position
						newLocalPosition = new Vector3 (Mathf.Lerp (this.progressStartPosition.localPosition.x, this.progressEndPosition.localPosition.x, overallProgress),0,0);

						//if nothing has changed no need to check where the bubble should be
						if (newLocalPosition == this.transform.localPosition)
						{
								// The text is already updated before this early return, so only
								// layout work is skipped.
								return;
						}

						//move the bubble to the right place
						this.transform.localPosition = newLocalPosition;

						//force the canvas to update
						Canvas.ForceUpdateCanvases();

						// Canvas updates were forced above so this width reflects the new text,
						// not the previous one.
						float adjustmentX = this.bubbleContainer.rect.width / 2.0f;
				
						//check width and flip the sprite if needed
						if (this.transform.localPosition.x < 0) {
								this.bubbleContainer.localScale = reverseScale;
								this.textContainer.localScale = reverseScale;

					// On the left half the bubble is mirrored, so the shift goes the other way,
					// e.g. width 200 and tail offset 20 gives -80.
					adjustmentX = -adjustmentX + bubbleTailOffset;
						} else {
								this.bubbleContainer.localScale = Vector3.one;
								this.textContainer.localScale = Vector3.one;

					adjustmentX -= bubbleTailOffset;
						}

				// The offset is set, not added onto earlier shifts.
				this.offsetContainer.localPosition = new Vector3(-adjustmentX, this.offsetContainer.localPosition.y, this.offsetContainer.localPosition.z);
		}
	
				private string GetFormattedProgress(int currentProgress, int threshold)
				{
						// Thresholds up to one million show full digits, e.g. "12,500"; larger
						// ones use the compact formatter.
						string formattedAmount = threshold <= 1000000 ? threshold.ToString("N0") : Util.NumberUtil.FormatNumber(threshold);
						return string.Format("{0}/{1}", currentProgress.ToString("N0"), formattedAmount);
				}
		}
}
