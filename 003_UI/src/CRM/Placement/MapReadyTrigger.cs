using Registry;
using UnityEngine;
using System.Collections;

namespace CRM.Placement 
{

/// <summary>
/// NOTE: requires the GlobalState and SceneService objects to be instantiated prior to the scene that has this script.
/// We can guarantee this will happen but if for some reason one of those objects are not initialized the script will not trigger
/// and nothing will happen. (Designed to fail to do nothing safely)
/// </summary>

public sealed class MapReadyTrigger : MonoBehaviour 
{
	/// <summary>
	/// Waits for the map to be free of input blocks, blockades and popups before each placement, so
	/// one placement's popup finishes before the next fires.
	/// </summary>
	private bool backToMap;

	private bool atEndOfContent;
	void Start()
	{
		var evService = GlobalState.EventService;
		evService.AddEventHandler<BackToMapEvent>( () => {

			this.backToMap = true;

			//Bring up no lives if you have no lives after exit button is pressed
			if (GlobalState.User.purchasables.hearts.quantity <= 0 && GlobalState.User.purchasables.hearts.UnlimitedLives == false)
			{
				UI.Popup.PopupHelper.Enqueue(UI.Popup.PopupType.OutOfHearts);
			}
		});
		evService.AddEventHandler<EndOfContentEvent>( () => { this.atEndOfContent = true; });

		if (GlobalState.Instance.InNormalSection)
		{
			StartCoroutine (WaitForMapToBeReady ());
		}
	}

	/// <summary>
	/// Order is fixed: sale, then game launch on the first scene only, then back to map when the
	/// player has lives, then map ready.
	/// </summary>
	private IEnumerator WaitForMapToBeReady()
	{
		// FIrst Pass
		do
		{
			yield return null;
		}
		while (!this.IsMapReady());
		PlacementEvent.Dispatch(BasicPlacementType.MapSale);

		// Second Pass
		do
		{
			yield return null;
		}
		while (!this.IsMapReady());

		// release splash lock and dispatch the game launch event if this is the first loaded scene
		if (GlobalState.SceneService.ReturnScene == null)
		{
			PlacementEvent.Dispatch(BasicPlacementType.GameLaunch);
		}

		// Skipped after the hearts check above has queued the out-of-hearts popup, or at the end
		// of content.
		if (backToMap && !atEndOfContent && GlobalState.User.purchasables.hearts.quantity > 0)
		{
			do
			{
				yield return null;
			}
			while (!this.IsMapReady());
			PlacementEvent.Dispatch(BasicPlacementType.BackToMap);
		}

		// Third Pass
		do
		{
			yield return null;
		}
		while (!this.IsMapReady());
		PlacementEvent.Dispatch(BasicPlacementType.MapReady);
	}

	private bool IsMapReady()
	{
		return !GlobalState.Blockade.IsBlocked(BlockadeType.Input) &&
			!GlobalState.Blockade.IsBlocked(BlockadeType.Popups) &&
			!GlobalState.PopupService.Showing;
	}
}

}
