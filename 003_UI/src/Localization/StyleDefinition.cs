/*
 * A ScriptableObject asset that maps language IDs to fonts. GetFont returns the font bound to the
 * translation service's current locale. It falls back to defaultFont when no binding matches or
 * the bound font is unset.
 */
using System;
using System.Linq;
using UnityEngine;
namespace Localization
{
    public class StyleDefinition : ScriptableObject
    {
        [SerializeField] Font defaultFont;
        [SerializeField] StyleBindings[] bindings;

        public Font GetFont()
        {
            string currentLocale = GlobalState.TranslationService.CurrentLocale;
            // SingleOrDefault throws if two bindings share a language ID, so each LangID must
            // appear at most once.
            var binding = bindings.SingleOrDefault(b =>
                b.LangID == currentLocale);
            return binding != null && binding.Font != null ? binding.Font : defaultFont;
        }

        /// <summary>
        /// A serializable language-to-font pair that is edited in the Inspector and exposed
        /// read-only.
        /// </summary>
        [Serializable] public class StyleBindings
        {
            [SerializeField] [DropDownFile("/Data/Localization/Files/_LangIDList.json")]
            string langID;
            [SerializeField] Font font;

            public string LangID
            {
                get { return langID; }
            }

            public Font Font
            {
                get { return font; }
            }
        }

    }
}
