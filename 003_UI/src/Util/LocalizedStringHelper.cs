/*
 * Turns a 1-based leaderboard position into localized ordinal text.
 */
namespace Util
{
  public static class LocalizedStringHelper
  {
    private const string SUFFIX = "_place";
    private const string GENERIC_KEY = "generic_place";

    public static string GetLocalizedOrdinal(int position)
    {
      // Positions 1 to 20 each have their own key, so 7 looks up "7_place". Anything above 20,
      // such as 21, formats generic_place with the number as {0}.
      if (position > 20)
      {
        var translation = GlobalState.TranslationService.GetTranslationForKey(GENERIC_KEY);
        return string.Format(translation, position);
      }
      return GlobalState.TranslationService.GetTranslationForKey(position.ToString() + SUFFIX);
    }

    public static string GetLocalizedOrdinal(long position)
    {
      // The long overload narrows to int and uses the same rules.
      return GetLocalizedOrdinal((int)position);
    }
  }
}
