/*
 * Makes the out-of-moves purchase free during a tutorial. Start saves the configured moves cost,
 * then a coroutine checks every frame until an OutOfMovesPopup is current and zeroes both the
 * config cost and that popup's cost. RestoreSavedCost puts the saved value back.
 */
using UnityEngine;
using UI.Popup;

namespace Caldevan.Tutorial
{
	public sealed class IAPOutOfMovesTutorial : MonoBehaviour
	{
		private int savedCost;
		void Start ()
		{
			savedCost = GlobalState.Instance.Config.purchasables.movesBuyCost;
			StartCoroutine(ModifyOutOfMovesPopup());
		}

		public void RestoreSavedCost()
		{
			GlobalState.Instance.Config.purchasables.movesBuyCost = savedCost;
		}

		System.Collections.IEnumerator ModifyOutOfMovesPopup()
		{
			var popupService = GlobalState.PopupService;
			Popup currentPopup;
			do
			{
				yield return null;
				currentPopup = popupService.CurrentPopup;
			} while (!(currentPopup is OutOfMovesPopup));
			GlobalState.Instance.Config.purchasables.movesBuyCost = 0;
			(currentPopup as OutOfMovesPopup).Cost = 0;
		}
	}
}
