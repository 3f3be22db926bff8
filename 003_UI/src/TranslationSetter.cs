/*
 * Writes the translation for translationKey into this object's Text at Start and on each enable.
 * Subclasses override SetText to format the translation. An empty key or an empty translation
 * leaves the text as it is.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class TranslationSetter : MonoBehaviour
{
    [SerializeField]
    private string translationKey;
    
    private Text translatableText;
    
    public void Start()
    {
        Translate();
    }

    /// <summary>
    /// OnEnable runs before Start, so an enabled object is translated twice on its first
    /// activation. Translate finds the Text first because of this order.
    /// </summary>
    public void OnEnable()
    {
        Translate();
    }
    
    protected virtual void SetText(string translationText) {
        translatableText.text = translationText;
    }

    private void Translate()
    {
        FindTextObject();

        if (translationKey != string.Empty)
        {
            string translatadStr = GlobalState.TranslationService.GetTranslationForKey(translationKey);
            if (translatadStr != string.Empty)
            {
                if (translatableText != null)
                {
                    SetText(translatadStr);
                }
            }
        }
    }

    private void OnValidate()
    {
        FindTextObject();
    }

    private void FindTextObject()
    {
        // The Text is looked up once and cached, including from OnValidate in the editor.
        if(translatableText == null)
        {
            translatableText = GetComponent<Text>();
        }
    }
}
