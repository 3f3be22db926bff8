/*
 * Shows or hides this game object according to the subclass's ShouldDisplay. It is checked once in
 * Initialize and again on each StateHandler notification. The listener is removed in OnDestroy.
 * While StateHandler is null the object's active state is left unchanged.
 */
using UnityEngine;

namespace UI.Map
{
	public abstract class NavigationButtonNotification : GSDependentBehaviour
	{
		#region Initialize
		
		protected override void Initialize()
		{
			// The observable argument is ignored; UpdateState reads only the properties.
			UpdateState(StateHandler);
			if (StateHandler != null)
			{
				StateHandler.AddListener(UpdateState);
			}
		}
		
		private void OnDestroy()
		{
			if (StateHandler != null)
			{
				StateHandler.RemoveListener(UpdateState);
			}
		}
		
		#endregion
	
		private void UpdateState(Observable observable)
		{
			if (StateHandler != null)
			{
				gameObject.SetActive(ShouldDisplay);
			}
		}
		
		protected abstract State.StateHandler StateHandler { get; }
		
		protected abstract bool ShouldDisplay { get; }
	}
}
