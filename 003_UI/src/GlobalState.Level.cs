/*
 * The Level scene's part of GlobalState: the level being played (it registers itself when its
 * scene starts) and the score tuning that bubble deaths and the win read.
 */
public sealed partial class GlobalState
{
    /// <summary>
    /// The level being played; null outside the Level scene.
    /// </summary>
    public static Level Level => Instance.Services.Get<Level>();

    public static Service.ScoreTuningService ScoreTuningService => Instance.Services.Get<Service.ScoreTuningService>();

    partial void RegisterLevelServices()
    {
        this.services.SetInstance<Service.ScoreTuningService>(new Service.ScoreTuningService());
    }
}
