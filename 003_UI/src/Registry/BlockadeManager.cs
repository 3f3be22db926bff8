/*
 * Keeps the held blockades in a list and ORs their BlockadeType flags on demand, so one blockade
 * can carry several flags and two blockades can share one. Add and Remove compare the combined
 * flags before and after the change and dispatch events only for flags whose state flipped.
 */
using System.Collections.Generic;
using Service;

namespace Registry
{
    /// <summary>
    /// Holds the blockades in force. A type is blocked while any held blockade shares a flag with it.
    /// When a flag goes from free to blocked, or back, the matching BlockadeEvent goes out.
    /// A blockade is held once, however often it is added: one Remove lifts it.
    /// </summary>
    public sealed class BlockadeManager : BlockadeService
    {
        // LogHelper reads this field by name.
        private readonly List<Blockade> blockades = new List<Blockade>();

        /// <summary>
        /// These test single flags; BossActions, CameraPan and EndOfRound have no property here and
        /// are read through IsBlocked.
        /// </summary>
        public bool PopupInputBlocked { get { return this.IsBlocked(BlockadeType.PopupInput); } }
        public bool PopupsBlocked { get { return this.IsBlocked(BlockadeType.Popups); } }
        public bool SceneChangeBlocked { get { return this.IsBlocked(BlockadeType.SceneChange); } }
        public bool InputBlocked { get { return this.IsBlocked(BlockadeType.Input); } }
        public bool ReactionsBlocked { get { return this.IsBlocked(BlockadeType.Reactions); } }
        public bool LowPerformanceBlocked { get { return this.IsBlocked(BlockadeType.LowPerformance); } }
        public bool TurnActive { get { return this.IsBlocked(BlockadeType.Turn); } }
        public bool ShotModifiersBlocked { get { return this.IsBlocked(BlockadeType.ShotModifiers); } }

        public void Add(Blockade blockade)
        {
            // Adding a blockade already held changes nothing and dispatches nothing.
            if (this.blockades.Contains(blockade))
            {
                return;
            }

            // The combined flags are taken ahead of the change so Announce can see which ones
            // flipped.
            BlockadeType before = this.Combined();
            this.blockades.Add(blockade);
            this.Announce(before, this.Combined());
        }

        public void Remove(Blockade blockade)
        {
            BlockadeType before = this.Combined();
            // Removing a blockade not held returns false and dispatches nothing; if another held
            // blockade still carries the same flag, it stays blocked and no Unblocked event goes
            // out.
            if (this.blockades.Remove(blockade))
            {
                this.Announce(before, this.Combined());
            }
        }

        public bool IsBlocked(BlockadeType type)
        {
            // True when any bit of type is held, so a combined argument such as Input | Popups
            // counts as blocked if either is; None is never blocked.
            return (this.Combined() & type) != BlockadeType.None;
        }

        private BlockadeType Combined()
        {
            // Recomputed from the list on every call, so it matches the held blockades at that
            // moment.
            BlockadeType combined = BlockadeType.None;
            for (int i = 0; i < this.blockades.Count; i++)
            {
                combined |= this.blockades[i].BlockadeType;
            }
            return combined;
        }

        private void Announce(BlockadeType before, BlockadeType after)
        {
            // Flags are announced in this fixed order, so one change can dispatch several events
            // in turn; LowPerformance has no entry, so its changes dispatch nothing.
            this.Announce(before, after, BlockadeType.Popups, new BlockadeEvent.PopupsBlocked(), new BlockadeEvent.PopupsUnblocked());
            this.Announce(before, after, BlockadeType.PopupInput, new BlockadeEvent.PopupInputBlocked(), new BlockadeEvent.PopupInputUnblocked());
            this.Announce(before, after, BlockadeType.SceneChange, new BlockadeEvent.SceneChangeBlocked(), new BlockadeEvent.SceneChangeUnblocked());
            this.Announce(before, after, BlockadeType.Input, new BlockadeEvent.InputBlocked(), new BlockadeEvent.InputUnblocked());
            this.Announce(before, after, BlockadeType.Reactions, new BlockadeEvent.ReactionsBlocked(), new BlockadeEvent.ReactionsUnblocked());
            this.Announce(before, after, BlockadeType.BossActions, new BlockadeEvent.BossActionsBlocked(), new BlockadeEvent.BossActionsUnblocked());
            this.Announce(before, after, BlockadeType.CameraPan, new BlockadeEvent.CameraPanBlocked(), new BlockadeEvent.CameraPanUnblocked());
            this.Announce(before, after, BlockadeType.EndOfRound, new BlockadeEvent.EndOfRoundBlocked(), new BlockadeEvent.EndOfRoundUnblocked());
            this.Announce(before, after, BlockadeType.Turn, new BlockadeEvent.TurnActive(), new BlockadeEvent.TurnInactive());
            this.Announce(before, after, BlockadeType.ShotModifiers, new BlockadeEvent.ShotModifiersBlocked(), new BlockadeEvent.ShotModifiersUnblocked());
        }

        private void Announce(BlockadeType before, BlockadeType after, BlockadeType flag, GameEvent blocked, GameEvent unblocked)
        {
            bool was = (before & flag) != BlockadeType.None;
            bool now = (after & flag) != BlockadeType.None;
            // Example: before Input, after Input | Popups; Input was and is blocked, so only
            // Popups flips and only PopupsBlocked is dispatched.
            if (was != now)
            {
                GlobalState.EventService.Dispatch(now ? blocked : unblocked);
            }
        }
    }
}
