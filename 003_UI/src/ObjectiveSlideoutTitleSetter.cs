/*
 * Sets the objective slide-out title. In the VIP section it shows the current VIP stage under the
 * VIP stage key. Otherwise it puts the level number, with the offset removed, into the text's
 * format: roman numerals in side content and digits elsewhere. It runs once at Start.
 */
using Localization;
using UnityEngine;

/// <summary>
/// RequireComponent keeps a LocalizedText on the object, and SetText still checks for null before
/// using it.
/// </summary>
[RequireComponent(typeof(LocalizedText))]
public class ObjectiveSlideoutTitleSetter : MonoBehaviour
{
    public void Start()
    {
        SetText();
    }

    protected virtual void SetText()
    {
        LocalizedText text = GetComponent<LocalizedText>();
        if (text != null)
        {
            if(Util.SingletonBehaviour<GlobalState>.Instance.CurrentGameSection == GameSection.Vip)
            {
                text.SetLocalizedText(GlobalState.VIPService.StageKey, GlobalState.VIPService.CurrentStage);
            }
            else
            {
                //side content shows its level number without the offset, in roman numerals.
                string levelToDisplay;
                if (Util.SingletonBehaviour<GlobalState>.Instance.CurrentGameSection == GameSection.SideContent)
                {
                    levelToDisplay = RomanLevelNumbers.ToRoman(SideContent.SideContentHelper.NonOffsetLevelNumber(GlobalState.SceneService.LevelNumber));
                }
                else
                {
                    // The same offset-free number as the side content branch, written in digits
                    // instead of roman numerals.
                    levelToDisplay = SideContent.SideContentHelper.NonOffsetLevelNumber(GlobalState.SceneService.LevelNumber).ToString();
                }

                text.ReformatText(levelToDisplay);
            }
        }
    }
}
