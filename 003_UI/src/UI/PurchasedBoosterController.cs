/*
 * Animates a purchased-booster item. It blocks popups, scene changes, input and reactions from
 * Start until it is destroyed, and takes its icon in Play. IntroComplete slides it to its parent's
 * origin over duration seconds, then sets Arrived. OutroComplete notifies OnComplete listeners and
 * destroys the object next frame, which lifts the block in OnDestroy.
 */
namespace UI
{
	using System;
	using System.Collections;

	using UnityEngine;
	using UnityEngine.UI;

	using Registry;
	using Util;

	public sealed class PurchasedBoosterController : MonoBehaviour, Blockade
	{
		#region Events
		public event Action<PurchasedBoosterController> OnComplete;
		#endregion
		
		#region Serialized Variables
		[SerializeField]
		private Animator animator = null;
		[SerializeField]
		private Image icon = null;
		[SerializeField]
		private float duration;
		#endregion
		
		public void Start()
		{
			GlobalState.Blockade.Add(this);
		}

		public void Play(Sprite sprite)
		{
			icon.sprite = sprite;
		}
		
		public void IntroComplete()
		{
			StartCoroutine(MoveToLocalOrigin());
		}
		
		public void OutroComplete()
		{
			if (OnComplete != null)
			{
				OnComplete(this);
			}
			
			FrameUtil.OnNextFrame(() => { Destroy(this.gameObject); });
		}
		
		public BlockadeType BlockadeType
		{
			get
			{
				return BlockadeType.Popups | BlockadeType.SceneChange | BlockadeType.Input | BlockadeType.Reactions |
				       BlockadeType.PopupInput;
			}
		}
		
		#region Private Methods
		private void OnDestroy()
		{
			GlobalState.Blockade.Remove(this);
		}
		#endregion

		#region Private Coroutine
		private IEnumerator MoveToLocalOrigin()
		{
			var origin = Vector3.zero;
			var localPosition = transform.localPosition;
			float time = 0;
			
			// A duration of 0 or less skips the loop and snaps to origin. Example: duration 0.5
			// with 0.1 s frames lerps at 0.2, 0.4 and so on, clamped at 1.
			while (time < duration)
			{
				// Yields first so each step uses that frame's elapsed time; the transform must be
				// a RectTransform.
				yield return null;
				time += Time.deltaTime;
				(transform as RectTransform).anchoredPosition3D = Vector3.Lerp(localPosition, origin, time / duration);
			}
			
			// The final snap makes the end position exact whatever the last frame's step was.
			transform.localPosition = origin;
			animator.SetBool("Arrived", true);
		}
		#endregion
	}
}
