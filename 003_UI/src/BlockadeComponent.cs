/*
 * Keeps a blockade of the type chosen in the inspector in the global blockade registry. It is
 * added on enable by default, or on Start when that flag is set, and removed on disable or
 * destroy.
 */
using Registry;
using UnityEngine;

public class BlockadeComponent : MonoBehaviour, Blockade {

	public Registry.BlockadeType BlockadeType { get => type; }

	[SerializeField] private Registry.BlockadeType type       = default;
	[SerializeField] private bool                  blockOnStart;
	[SerializeField] private bool                  blockOnEnable = true;

	public void OnEnable() {
		if (this.blockOnEnable) {
			this.AddToBlockade();
		}
	}

	public void Start() {
		if (this.blockOnStart) {
			this.AddToBlockade();
		}
	}

	public void AddToBlockade() {
		if (this.type != Registry.BlockadeType.None) {
			GlobalState.Blockade.Add(this);
		}
	}

	/// <summary>
	/// Removes the entry under the old type before switching, so the registry never keeps the stale
	/// type; a None type is never added or removed.
	/// </summary>
	public void Setup(Registry.BlockadeType type) {
		this.OnDisable();
		this.type = type;
		this.AddToBlockade();
	}

	public void OnDisable() => this.OnDestroy();

	public void OnDestroy() {
		if (type != Registry.BlockadeType.None) {
			GlobalState.Blockade.Remove(this);
		}
	}

}
