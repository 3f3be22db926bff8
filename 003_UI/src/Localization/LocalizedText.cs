/*
 * A UI Text that shows the translation for a key and can swap in a per-language font from a
 * StyleDefinition. At Start it translates the serialized key and lets onSetTranslationText
 * listeners format it. This is skipped once SetLocalizedText or ReformatText has set textReady.
 * translatedText keeps the raw translation, so arguments can be applied again later.
 */
using System;
using UnityCore;
using UnityEngine;
using UnityEngine.UI;
namespace Localization
{
    public class LocalizedText : Text
    {
        [SerializeField] [DropDownFile("/Data/Localization/Files/_KeyList.json", true)]
        string localizationKey;
        [SerializeField] StyleDefinition localizedFont;
        [SerializeField] FormatRequestEvent onSetTranslationText;

        private string translatedText;
        private bool textReady;

        protected override void Start()
        {
            // Font and translation lookups go through GlobalState, so they run only in play mode.
            if (Application.isPlaying)
            {
                if (localizedFont != null)
                {
                    font = localizedFont.GetFont();
                }
                if (!textReady && !String.IsNullOrEmpty(localizationKey))
                {
                    translatedText = GlobalState.TranslationService.GetTranslationForKey(localizationKey);
                    FormatRequest format = new FormatRequest(translatedText);
                    onSetTranslationText.Invoke(format);
                    text = format.Text;
                }
            }
        }
        
        public void SetLocalizedText(string translationKey, params object[] formatArgs)
        {
            localizationKey = translationKey;
            translatedText = GlobalState.TranslationService.GetTranslationForKey(localizationKey);
            // With no arguments the translation is used as it is, so literal braces in it are
            // never passed to String.Format.
            text = formatArgs.Length > 0 ? String.Format(translatedText, formatArgs) : translatedText;
            textReady = true;
        }
        public void SetLocalizedText(string translationKey, StyleDefinition styleDefintion, params object[] formatArgs)
        {
            font = styleDefintion.GetFont();
            SetLocalizedText(translationKey, formatArgs);
        }
        
        public void ReformatText(params object[] formatArgs)
        {
            // The translation is looked up only when none is cached, for example when this is
            // called before Start. The stored key is reused.
            if (String.IsNullOrEmpty(translatedText) && !String.IsNullOrEmpty(localizationKey))
            {
                translatedText = GlobalState.TranslationService.GetTranslationForKey(localizationKey);
            }
            text = String.Format(translatedText, formatArgs);
            // Setting this stops Start from replacing the formatted text with the plain
            // translation.
            textReady = true;
        }

        /// <summary>
        /// Rebuilds the text from the cached raw translation through the listeners. Arguments
        /// passed earlier to SetLocalizedText or ReformatText are dropped.
        /// </summary>
        public void Refresh()
        {
            var format = new FormatRequest(translatedText);
            onSetTranslationText.Invoke(format);
            text = format.Text;
        }
    }
    
}
