/*
 * Shows a store entry's count as text in its assigned Text field.
 */
using UnityEngine.UI;
using UnityEngine;

public class GoldenHeartStoreEntryDisplay : MonoBehaviour {
    [SerializeField]
	private Text countText;

    public void Setup(int count) {
        countText.text = count.ToString();
    }
}
