/*
 * Holds serialized references to a horizontal layout group, a scroll rect and a list of button
 * images, and offers a public callback that takes the current scroll position.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UI.Popup;
using Util;
using Service;

public class SettingsScroll : MonoBehaviour
{
    [SerializeField] private HorizontalLayoutGroup layoutGroup;
    [SerializeField] private ScrollRect scrollRect;

    [SerializeField] private List<Image> buttons = new List<Image>();

    public void AdjustElementsOnScroll(Vector2 currentPos)
    {
    }
}
