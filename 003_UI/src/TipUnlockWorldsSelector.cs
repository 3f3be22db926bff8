/*
 * Picks at random one power-up whose unlock level is above the player's highest level, and shows
 * only that power-up's image. It then fills the tip text with the power-up's translated name and
 * the world ID for its level.
 */
using System;
using System.Linq;
using Localization;
using UnityEngine;
using UnityEngine.UI;
using UI.Map;
using UnityEngine.Serialization;
[Serializable] public sealed class KidPowerUp
{
    public string key;
    public Image image;
}
public class TipUnlockWorldsSelector : MonoBehaviour
{
    public KidPowerUp[] kidPowerUps;
    [SerializeField]
    private LocalizedText tipText;
    [SerializeField]
    [DropDownFile("/Data/Localization/Files/_KeyList.json")]
    private string tipTextKey;
    void OnEnable () {    
        var powerList = GlobalState.TutorialService.KidPowerUpsTutorials.Where(x => x.level > GlobalState.User.maxLevel).ToList();        
        if (powerList.Count == 0)
            return;
        // The integer Random.Range excludes its maximum, so n is a valid index into powerList.
        // The full tutorial list and kidPowerUps are matched by position.
        int n = UnityEngine.Random.Range(0,powerList.Count);
        int m = GlobalState.TutorialService.KidPowerUpsTutorials.ToList().IndexOf(powerList[n]);
        for (int i = 0; i < kidPowerUps.Length; i++)
        {
            kidPowerUps[i].image.gameObject.SetActive(i==m);
        }
        tipText.SetLocalizedText(powerList[n].nameKidPowerUp);
        // The first call only resolves the name. Its translated text is kept here and passed as
        // {0} to the tip key, with the world ID as {1}.
        var previousValue = tipText.text;
        tipText.SetLocalizedText(tipTextKey, previousValue, MapChunkLoader.WorldIDForLevel(powerList[n].level));
    }
}
