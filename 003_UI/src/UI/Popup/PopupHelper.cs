using Registry;
using UnityEngine;
using Util;
using UI.Popup;

namespace UI.Popup
{
	public static class PopupHelper
	{
		/// <summary>
		/// Constructs a popup, with the Popup Type specified, and enqueues it to the
		/// back of the queue.
		/// </summary>
		/// <param name="popupType">Popup type.</param>
		public static void Enqueue(PopupType popupType)
		{
			GlobalState.PopupService.Enqueue(new GenericPopupConfig
				{
					Type = popupType
				});
		}

		/// <summary>
		/// Constructs a popup, with the Popup Type specified, and enqueues it to
		/// the front of the queue.
		/// </summary>
		/// <param name="popupType">Popup type.</param>
		/// <param name="ignoreBackKey">Ignore back key press</param>
		public static void EnqueueInFront(PopupType popupType, bool ignoreBackKey = false)
		{
			GlobalState.PopupService.EnqueueInFront(new GenericPopupConfig
				{
					Type = popupType,
					IgnoreBackKey = ignoreBackKey
				});
		}

		/// <summary>
		/// Constructs a popup, with the Popup Type specified, and enqueues it to
		/// the front of the queue, in the same group as the previous popup.
		/// </summary>
		/// <param name="popupType">Popup type.</param>
		public static void EnqueueInFrontAux(PopupType popupType)
		{
			GlobalState.PopupService.EnqueueInFrontAux(new GenericPopupConfig
				{
					Type = popupType
				});
		}

		/// <summary>
		/// The popup is queued at once, while popup input stays blocked for delay seconds. The
		/// fresh token is removed by reference, so overlapping calls each release only their own
		/// block.
		/// </summary>
		public static void EnqueueWithDelay(float delay, PopupConfig config)
		{
			BlockadeToken token = new BlockadeToken();
			GlobalState.Blockade.Add(token);
			GlobalState.PopupService.Enqueue(config);
			FrameUtil.AfterDelay(delay, delegate
				{
					GlobalState.Blockade.Remove(token);
				});
		}

		public static void EnqueueGenericPopup( string title, string mainText, string imageKeyName )
		{
			EnqueueGenericPopup(title, mainText, imageKeyName, PopupPriority.Normal);
		}

		public static void EnqueueGenericPopup( string title, string mainText, string imageKeyName, PopupPriority priority)
		{
			GlobalState.PopupService.Enqueue(new GenericPopupConfig
				{
					title = title,
					mainText = mainText,
					headerImageSprite = !string.IsNullOrEmpty(imageKeyName) ? GlobalState.AssetService.LoadAsset<Sprite>(imageKeyName) : null,
					Type = PopupType.Generic,
					Priority = priority
				});
		}

		/// <summary>
		/// The Future is filled at end of frame, so Value must not be read right after this
		/// returns. With show true, a TopBar must exist under gameObject.
		/// </summary>
		public static Future<TopBar> GetTopBarInstance(GameObject gameObject, bool show)
		{
			Future<TopBar> topBar = new Future<TopBar>();

			FrameUtil.AtEndOfFrame(delegate
				{
					topBar.Value = gameObject.GetComponentInChildren<TopBar>();
					if (show)
					{
						topBar.Value.ShowTopBar();
					}
				});

			return topBar;
		}

		/// <summary>
		/// Marks the blockade as a popup blockade, which PopupInputBlocked checks.
		/// </summary>
		private class BlockadeToken : Registry.Blockade
		{
			public BlockadeType BlockadeType { get { return BlockadeType.Popups; } }
		}
	}
}
