/*
 * Builds the coin, booster, heart and bundle handlers inside the "purchasables" section and wires
 * each one so that its changes run this handler's save.
 */
namespace State
{
    /// <summary>
    /// What the player owns: coins, hearts, boosters and the store lists seen.
    /// </summary>
    public sealed class Purchasables : PersistableStateHandler
    {
        public override string Key
        {
            get { return "purchasables"; }
        }

        public Coins coins { get; private set; }

        public Hearts hearts { get; private set; }

        public Boosters boosters { get; private set; }

        public Bundles bundles { get; private set; }

        public override void Initialize(System.Collections.Generic.IDictionary<string, object> topLevelState)
        {
            // This must come first because it sets state, which BuildStateHandler then hands to
            // each child.
            base.Initialize(topLevelState);
            coins = BuildStateHandler<Coins>();
            boosters = BuildStateHandler<Boosters>();
            hearts = BuildStateHandler<Hearts>();
            // Hearts gets the same Boosters instance that the boosters property exposes.
            hearts.boosters = boosters;
            bundles = BuildStateHandler<Bundles>();
        }
    }
}
