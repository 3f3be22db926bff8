/*
 * Keeps this component in the global blockade under its configured BlockadeType while the object
 * is enabled, from Start, or both. It removes itself on disable and on destroy. A None type is
 * never added or removed. Setup changes the type by removing the entry under the old type, then
 * adding it under the new one.
 */
using UnityEngine;

using Registry;

/// Meant as a component to track blockades on object lifecycle
public class BlockadeComponent : MonoBehaviour, Blockade {
	[SerializeField] private BlockadeType type;
    [SerializeField] private bool blockOnStart;
    [SerializeField] private bool blockOnEnable = true;

    public BlockadeType BlockadeType { get { return type; } }

    public void OnEnable() {
        if (blockOnEnable) {
            AddToBlockade();
        }
    }

    public void Start() {
        if (blockOnStart) {
            AddToBlockade();
        }
    }

    public void AddToBlockade() {
        if (type != BlockadeType.None) {
            GlobalState.Blockade.Add(this);
        }
    }

    public void Setup(BlockadeType type) {
        OnDisable();
        this.type = type;
        AddToBlockade();
    }

    public void OnDisable() {
        OnDestroy();
    }

    public void OnDestroy() {
        if (type != BlockadeType.None) {
            GlobalState.Blockade.Remove(this);
        }
    }
}
