/*
 * Destroys the assigned target the first time this object's Button is clicked. The reference is
 * then cleared, so later clicks do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public sealed class ClickToDestroy : MonoBehaviour {

    // Inspector

    [SerializeField] private GameObject target;

    // Behaviour

    public void Start() {
        Button button = GetComponent<Button>();
        button.onClick.AddListener(OnClick);
    }

    private void OnClick() {
        if (target != null) {
            Destroy(target);
            target = null;
        }
    }
}
