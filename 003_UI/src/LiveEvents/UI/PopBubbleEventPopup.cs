/*
 * Popup variant that loads a modifier asset named by the event's popupModifier from
 * "LiveEvents/PopupModifiers/" and calls its Setup with this popup. The header and text are chosen
 * by state: complete first, then failed when time has run out, otherwise progress. The first
 * restriction of the definition supplies both the character name and a translated color name. The
 * public setters let callers change the timer, the title outline and the header color.
 */
using LiveEvents.Model;
using Questing.Restrictions;
using UnityEngine;
using UnityEngine.UI;

namespace LiveEvents.UI
{
    public class PopBubbleEventPopup : LiveEventPopup
    {
        /// <summary>
        /// Null until SetupText loads it, so SetupProgressBarColor depends on SetupText having run
        /// first.
        /// </summary>
        protected PopBubblesEventModifier modifier;
        public Transform headerContainer;
        public Transform glowContainer;
        public Transform timerContainer;

        public override void SetupProgressBarColor(Image imageFill)
        {
          modifier.SetupProgressBarColor(imageFill);
        }

        protected override void SetupText()
        {
          var definition = this.currentEvent.Definition;
          modifier = GlobalState.AssetService.LoadAsset<PopBubblesEventModifier>("LiveEvents/PopupModifiers/" + currentEvent.Definition.popupModifier);
          modifier.Setup(this);

          // Complete is checked before time, so a completed event with no time left still shows
          // the complete text.
          if(this.currentEvent.Complete)
          {
            this.SetupTextAndHeader(definition.headers.complete, definition.translations.complete, GetCharacterName(definition.restrictions[0]), GetColor(definition.restrictions[0]));
            return;
          }

          if(this.currentEvent.TimeRemaining <= 0)
          {
            // The fail case passes only the character name, without the color.
            this.SetupTextAndHeader(definition.headers.fail, definition.translations.fail, GetCharacterName(definition.restrictions[0]));
            return;
          }

          // The progress case passes the event's Target where the other cases pass the character
          // name.
          this.SetupTextAndHeader(definition.headers.progress, definition.translations.progress, this.currentEvent.Target, GetColor(definition.restrictions[0]));
        }

      /// <summary>
      /// Looks up the restriction definition by type and returns the translation of its
      /// TranslationKey.
      /// </summary>
      protected string GetColor(string color)
      {
        QuestRestrictionFactory restrictionFactory = GlobalState.QuestService.RestrictionFactory;
        QuestRestrictionDefinition questRestrictionDefinition = restrictionFactory.GetDefinitionByType(color);
        return GlobalState.TranslationService.GetTranslationForKey(questRestrictionDefinition.TranslationKey);
      }
      private string GetCharacterName(string color)
      {
        QuestRestrictionFactory restrictionFactory = GlobalState.QuestService.RestrictionFactory;
        QuestRestrictionDefinition questRestrictionDefinition = restrictionFactory.GetDefinitionByType(color);
        string name = string.Empty;
        // Any color not listed leaves the name empty.
        switch (color)
        {
          case "blue":
            name = GlobalState.TranslationService.GetTranslationForKey("peanuts_lucy");
            break;
          case "red":
            name = GlobalState.TranslationService.GetTranslationForKey("peanuts_charlie");
            break;
          case "green":
            name = GlobalState.TranslationService.GetTranslationForKey("peanuts_peppermint");
            break;
          case "yellow":
            name = GlobalState.TranslationService.GetTranslationForKey("peanuts_lucy");
            break;
          case "pink":
            name = GlobalState.TranslationService.GetTranslationForKey("peanuts_sally");
            break;
          case "purple":
            name = GlobalState.TranslationService.GetTranslationForKey("peanuts_pigpen");
            break;
          default:
            break;
        }
        return name;
      }


      public void SetTimer(LiveEventUITimer timer)
      {
          this.timer = timer;
      }
      public void SetTitleOutline(Color color)
      {
          this.headerText.GetComponent<Outline>().effectColor = color;
      }

      public void SetHeaderColor(Color color)
      {
          this.headerContainer.GetComponent<Image>().color = color;
      }

      protected override void OnContinue()
      {
        // Outside the normal section, continuing does nothing.
        if ( Util.SingletonBehaviour<GlobalState>.Instance.InNormalSection )
        {
            base.OnContinue();
        }
      }
    }
}
