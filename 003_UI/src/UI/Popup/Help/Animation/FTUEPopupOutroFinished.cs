/*
 * Dispatches an FTUEPopupOutroFinishedEvent through the global event service whenever
 * OnAnimationFinished is invoked.
 */
using UI.Popup.Help.Event;

namespace UI.Popup.Help.Animation
{
	public sealed class FTUEPopupOutroFinished : UnityEngine.MonoBehaviour 
	{
	    public void OnAnimationFinished() 
	    {
			GlobalState.EventService.Dispatch( new FTUEPopupOutroFinishedEvent() );
		}
	}
}
