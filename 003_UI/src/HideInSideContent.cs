/*
 * Hides this object one frame after Start whenever the game is outside the normal section.
 */
using UnityEngine;
using Util;

public class HideInSideContent : MonoBehaviour
{
	private void Start()
	{
		if (!GlobalState.Instance.InNormalSection)
		{
			FrameUtil.OnNextFrame(() =>
			{
				this.gameObject.SetActive(false);
			});
		}
	}
}
