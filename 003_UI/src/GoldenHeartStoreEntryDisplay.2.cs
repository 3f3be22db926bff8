/*
 * Shows a count as text in a Text field set in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoldenHeartStoreEntryDisplay : MonoBehaviour
{
    [SerializeField]
    private Text countText;

    public void Setup(int count)
    {
        countText.text = count.ToString();
    }
}
