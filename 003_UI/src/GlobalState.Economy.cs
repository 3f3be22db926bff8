/*
 * GlobalState's part for the economy: the store and billing, rewards and loot tables, chests,
 * the daily login, quests and collectables.
 */
using Service;

public sealed partial class GlobalState
{
    public static StoreService Store => Instance.Services.Get<StoreService>();
    public static RewardService RewardService => Instance.Services.Get<RewardService>();
    public static QuestService QuestService => Instance.Services.Get<QuestService>();
    public static CollectablesService Collectables => Instance.Services.Get<CollectablesService>();
    public static ChestService ChestService => Instance.Services.Get<ChestService>();

    partial void RegisterEconomyServices()
    {
        this.services.SetInstance<StoreService>(new Store.StoreManager());
        this.services.SetInstance<LootTableService>(new Rewards.LootTableServiceImpl());
        this.services.SetInstance<ChestService>(new Chests.ChestDispenser());
        this.services.SetInstance<DailyLoginService>(new DailyLogin.DailyLoginHandler());
        this.services.SetInstance<CollectablesService>(new Collectables.CollectablesManager());
        this.services.SetInstance<QuestService>(new Questing.QuestManager());
        // The reward factory reads the player's boosters and collectables, so it is built once
        // gs has loaded the player.
        EventService.Persistent.AddEventHandler<GSInitializedEvent>(this.OnEconomyGSInitialized);
    }

    private void OnEconomyGSInitialized()
    {
        EventService.RemoveEventHandler<GSInitializedEvent>(this.OnEconomyGSInitialized);
        this.services.SetInstance<RewardService>(new Rewards.RewardFactory());
    }
}
