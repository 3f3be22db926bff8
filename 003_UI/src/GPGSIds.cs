/// <summary>
/// List of the achievement Ids used for Google Play Games
/// </summary>
public static class GPGSIds
{
    /// <summary>
    /// Because these are const, every value is copied into the code that reads it at compile time,
    /// so changing an id only takes effect once that code is rebuilt.
    /// </summary>
    public const string achievement_i_hate_soap = "<GPGS_ACHIEVEMENT_ID_I_HATE_SOAP>";
    public const string achievement_to_dance_is_to_live = "<GPGS_ACHIEVEMENT_ID_TO_DANCE_IS_TO_LIVE>";
    public const string achievement_the_secret_is_to_stay_cool = "<GPGS_ACHIEVEMENT_ID_THE_SECRET_IS_TO_STAY_COOL>";
    public const string achievement_happiness_is_a_warm_puppy = "<GPGS_ACHIEVEMENT_ID_HAPPINESS_IS_A_WARM_PUPPY>";
    public const string achievement_hey_chuck = "<GPGS_ACHIEVEMENT_ID_HEY_CHUCK>";
    public const string achievement_ill_hold_the_football = "<GPGS_ACHIEVEMENT_ID_ILL_HOLD_THE_FOOTBALL>";
    public const string achievement_good_grief = "<GPGS_ACHIEVEMENT_ID_GOOD_GRIEF>";
    public const string achievement_the_great_pumpkin = "<GPGS_ACHIEVEMENT_ID_THE_GREAT_PUMPKIN>";
    public const string achievement_my_sweet_babboo = "<GPGS_ACHIEVEMENT_ID_MY_SWEET_BABBOO>";
    public const string achievement_wake_up_and_smell_the_bubblegum = "<GPGS_ACHIEVEMENT_ID_WAKE_UP_AND_SMELL_THE_BUBBLEGUM>";
    public const string achievement_ah_my_blanket = "<GPGS_ACHIEVEMENT_ID_AH_MY_BLANKET>";
}
