/// <summary>
/// None is -1, so the default value 0 is PowerUp, not None.
/// </summary>
public enum ShotModifierType
{
    // Always leave this as result to indicate you did b0rk
    None = -1,

    // Specific tied to this shot
    // PowerUp is required for tutorial
    PowerUp = 0,

    // boostersv2 numbering convention
    RainbowBooster = 1,
    FireworksBooster = 2,
};
