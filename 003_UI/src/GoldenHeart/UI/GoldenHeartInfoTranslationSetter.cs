/*
 * Puts the golden heart duration, in whole minutes (configured value divided by 60, so 5400 gives
 * 90), into the translation's first placeholder.
 */
namespace GoldenHeart.UI
{
    public class GoldenHeartInfoTranslationSetter : TranslationSetter
    {
        protected override void SetText(string translationText)
        {
            long goldenHeartDurationInMinutes = Util.SingletonBehaviour<GlobalState>.Instance.Config.purchasables.goldenHeartDuration / 60;
            base.SetText(string.Format(translationText, goldenHeartDurationInMinutes));
        }
    }
}
