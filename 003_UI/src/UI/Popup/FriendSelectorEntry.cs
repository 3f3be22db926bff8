using UnityEngine;
using UnityEngine.UI;

namespace UI.Popup
{
	/// <summary>
	/// A friend entry specifically tied to the asking for lives UI
	/// </summary>
	public class FriendSelectorEntry : FriendEntry
	{
		/// <summary>
		/// Exposes the toggle so the list that owns it can read and change whether this friend is
		/// selected.
		/// </summary>
		public Toggle ToggleSelector { get { return toggleSelector; } }

		[SerializeField] private Toggle toggleSelector;
	}
}
