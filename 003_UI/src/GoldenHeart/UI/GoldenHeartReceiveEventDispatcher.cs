namespace GoldenHeart.UI
{
	using UnityEngine;
	
	/// <summary>
	/// Dispatches Golden Heart Receive Event from popups (via event on closing of popup)
	/// </summary>
	public class GoldenHeartReceiveEventDispatcher : MonoBehaviour
	{
		/// <summary>
		/// Hooked to a popup close event; GoldenHeartButton plays its receive trigger in response.
		/// </summary>
		public void DispatchGoldenHeartReceiveEvent()
		{
			GlobalState.EventService.Dispatch(new GoldenHeartReceiveEvent());
		}
	}
}
