using System;
using Model.Boosters;

/// <summary>
/// The boosters a level offers in one place (before the level or in it), one per slot.
/// </summary>
[Serializable]
public class BoosterData
{
    public BoosterUsage usage;
    public BoosterType[] boosters = new BoosterType[0];
}
