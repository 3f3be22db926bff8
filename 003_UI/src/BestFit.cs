/*
 * Shrinks a UI Text's font size until the text fits its RectTransform, starting from the size the
 * Text had when first enabled. OnEnable caches the components and the current text and rect, runs
 * one fit, and registers with the global update service. Each OnUpdate reruns the fit whenever the
 * text or the rect differs from the cached copy.
 */
using Util;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Responsible for setting Text to a best size for the container box.
/// </summary>
public class BestFit : MonoBehaviour, UpdateReceiver
{
	private Text textComponent;
	private string originalStr;
	/// <summary>
	/// Upper bound for the search. It is read from the Text only while still zero, so later enables
	/// start from the first size and not from an already shrunken one.
	/// </summary>
	private int desiredFontSize;
	private Rect originalRect;
	private RectTransform rectTransform;

	public void OnUpdate ()
	{
		// Have to check if the text changed
		if (textComponent != null)
		{
			if (textComponent.text != originalStr)
			{
				originalStr = textComponent.text;
				GetBestFit();
            }
		}
		
		// Have to check if the rectTransform if changed			
		if (transform != null)
		{
			if (originalRect != rectTransform.rect)
			{
				originalRect = rectTransform.rect;
				GetBestFit();
			}
		}            
	}
	
	/// <summary>
	/// Turns off the Text's built-in best fit and sets horizontal overflow, so the preferredWidth
	/// branch of GetBestFit applies.
	/// </summary>
	private void Reset()
	{
		var localTextComponent = GetComponent<Text>();

		if (localTextComponent != null)
		{
			localTextComponent.resizeTextForBestFit = false;
			localTextComponent.horizontalOverflow = HorizontalWrapMode.Overflow;            
		}
	}
	
	private void OnEnable()
	{
		textComponent = GetComponent<Text>();
		if (textComponent != null)
		{
			originalStr = textComponent.text;
			if (desiredFontSize == 0)
				desiredFontSize = textComponent.fontSize;
		}
			
		rectTransform = transform as RectTransform;
		if (transform != null)
			originalRect = rectTransform.rect;
			
		GetBestFit();
		GlobalState.UpdateService.Updates.Add(this);
	}
	
	private void OnDestroy()
	{
		GlobalState.UpdateService.Updates.Remove(this);
	}

	private void GetBestFit()
	{
		// Start with our desired
		if (!CanUseBestFit())
			return;
		
		// Example: with a desired size of 40, the loop tries 40, 39, 38 and so on, and stops at
		// the first size whose preferred width (or height, when vertical overflow is Truncate)
		// fits the rect. If no size fits, the Text is left at 1.
		for (int i = desiredFontSize; i > 0; i--)
		{
            textComponent.fontSize = i;

            if (textComponent.horizontalOverflow == HorizontalWrapMode.Overflow)
			{
				if (textComponent.preferredWidth <= rectTransform.rect.width)
				{
					// Should fit now
					break;
				}
			}
			else if (textComponent.verticalOverflow == VerticalWrapMode.Truncate)
			{
				if (textComponent.preferredHeight <= rectTransform.rect.height)
				{
					// Should fit now
					break;
				}
			}							
		}
	}
	
	private bool CanUseBestFit()
	{
		return rectTransform != null &&
		 textComponent != null &&
		 (textComponent.horizontalOverflow == HorizontalWrapMode.Overflow ||
		 textComponent.verticalOverflow == VerticalWrapMode.Truncate);
	}
}
