using System;

namespace Registry
{
    /// <summary>
    /// The separate reasons we could block the player for. An abstract match manager can support these reasons, or it can actually supply more (which
    /// are all Boolean or'ed) or, it
    /// </summary>
    [Flags]
    public enum BlockadeType
    {
        /// <summary>
        /// ~0 sets every bit (-1), including bits that have no name yet.
        /// </summary>
        All = ~0,
        None = 0,
        /// <summary>
        /// ~Reactions clears only bit 8, so it also covers any flag added later.
        /// </summary>
        AllNonReaction = ~Reactions,
        Popups = 1,
        SceneChange = 1 << 1,
        Input = 1 << 2,
        Reactions = 1 << 3, // Should not really be blocked EVER, but a special exception could occur
        BossActions = 1 << 4, // like above, this should not be blocked, but there are exceptions where they should be
        CameraPan = 1 << 5, //definitely dependant on camera scripts to function
        LowPerformance = 1 << 6, //definitely dependant on CheckFPS script to function
        PopupInput = 1 << 7,
        EndOfRound = 1 << 8,
        Turn = 1 << 9,
        ShotModifiers = 1 << 10,

        /// <summary>
        /// This is 1 | 2 | 8 = 11, which blocks popups, scene changes and reactions together.
        /// </summary>
        PurchasedBooster = Popups | SceneChange | Reactions,
    }
}
