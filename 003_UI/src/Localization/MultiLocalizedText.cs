/*
 * A UI Text that holds several translation keys and shows the one at keyIndex, with an optional
 * per-language font. Start applies the serialized index. SetTargetKeyIndex switches keys and
 * formats with the given arguments; with no arguments it sends the raw translation through the
 * onSetTranslationText listeners via Refresh. An invalid index is logged and ignored, and the
 * current text stays.
 */
using System;
using UnityCore;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

namespace Localization
{


    public class MultiLocalizedText : Text
    {
        [SerializeField] int keyIndex;
        [SerializeField] [DropDownFile("/Data/Localization/Files/_KeyList.json", true)]
        string[] localizationKeys;
        [SerializeField] StyleDefinition localizedFont;
        [SerializeField] FormatRequestEvent onSetTranslationText;

        private string translatedText;

        protected override void Start()
        {
            if (!Application.isPlaying)
            {
                return;
            }
            if (localizedFont != null)
            {
                font = localizedFont.GetFont();
            }
            // A negative serialized index leaves the authored text alone. An index past the array
            // is caught later by KeyIndexIsValid, which logs a warning.
            if (keyIndex >= 0)
            {
                SetTargetKeyIndex(keyIndex);
            }
        }

        public void SetTargetKeyIndex(bool isOn, StyleDefinition styleDefintion, params object[] formatArgs)
        {
            font = styleDefintion.GetFont();
            SetTargetKeyIndex(isOn, formatArgs);
        }

        public void SetTargetKeyIndex(bool isOn, params object[] formatArgs)
        {
            // Convert.ToInt32 turns false into 0 and true into 1, so the first two keys act as the
            // off and on labels.
            SetTargetKeyIndex(Convert.ToInt32(isOn), formatArgs);
        }

        public void SetTargetKeyIndex(int targetKeyIndex, StyleDefinition styleDefintion, params object[] formatArgs)
        {
            font = styleDefintion.GetFont();
            SetTargetKeyIndex(targetKeyIndex, formatArgs);
        }

        public void SetTargetKeyIndex(int targetKeyIndex, params object[] formatArgs)
        {
            if (!KeyIndexIsValid(targetKeyIndex)) 
            {
                Debug.LogWarningFormat("targetKeyIndex:{0} is Not valid index, Aborting Function", targetKeyIndex);
                return;
            }
            // keyIndex changes only after the check passes, so a bad index never replaces a
            // working one.
            keyIndex = targetKeyIndex;
            translatedText = GlobalState.TranslationService.GetTranslationForKey(localizationKeys[keyIndex]);
            // With no arguments, formatting is left to the listeners, so the text matches what
            // Start would show.
            if (formatArgs.Length > 0) 
            {
                text = string.Format(translatedText,formatArgs);
            } 
            else 
            {
                Refresh();
            }
        }

        public void ReformatText(params object[] formatArgs)
        {
            // The translation is reloaded only when none is cached. Unlike SetTargetKeyIndex, this
            // always calls String.Format, even with no arguments.
            if (String.IsNullOrEmpty(translatedText) && KeyIndexIsValid(keyIndex))
            {
                translatedText = GlobalState.TranslationService.GetTranslationForKey(localizationKeys[keyIndex]);
            }
            text = String.Format(translatedText, formatArgs);
        }

        public void Refresh()
        {
            var format = new FormatRequest(translatedText);
            onSetTranslationText.Invoke(format);
            text = format.Text;
        }

        public bool KeyIndexIsValid(int targetKeyIndex)
        {
            // The range is checked before the array is indexed. An empty key also counts as
            // invalid, so an unset slot is never looked up.
            return targetKeyIndex < localizationKeys.Length 
            && targetKeyIndex >= 0 
            && !String.IsNullOrEmpty(localizationKeys[targetKeyIndex]);
        }
        
    }
    
}
