using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace LevelEditor.Input
{
	/// <summary>
	/// Click handler.
	/// </summary>
	public sealed class ClickHandler : MonoBehaviour, IPointerClickHandler
	{
		[SerializeField] private UnityEvent OnClick;
		/// <summary>
		/// Both events are assigned in the inspector.
		/// </summary>
		[SerializeField] private UnityEvent OnRightClick;

		/// <summary>
		/// Actions to take after a pointer click.
		/// </summary>
		/// <param name="eventData">Data about the click.</param>
		public void OnPointerClick(PointerEventData eventData)
		{
			UnityEvent eventHandler = GetEventHandler(eventData.button);
			if(eventHandler != null)
			{
				eventHandler.Invoke();
			}
		}

		private UnityEvent GetEventHandler(PointerEventData.InputButton button)
		{
			if(button == PointerEventData.InputButton.Left)
			{
				return OnClick;
			}
			else if(button == PointerEventData.InputButton.Right)
			{
				return OnRightClick;
			}
			// Middle and other buttons have no handler, so their clicks are ignored.
			return null;
		}
	}
}
