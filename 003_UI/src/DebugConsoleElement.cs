/*
 * Shows one log message in a text field, and colors it red unless its type string equals Warning.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugConsoleElement : MonoBehaviour
{
    public Text currentText;

    public void Initialize(string message, string type)
    {
        currentText.text = message;

        if(type != LogType.Warning.ToString())
        {
            currentText.color = Color.red;
        }
    }
}
