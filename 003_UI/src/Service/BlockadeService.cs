/*
 * Shared service that tracks blockades as they are added and removed, and answers whether given
 * BlockadeType flags are blocked, with shortcut properties for the common flags and for an active
 * turn.
 */
using Registry;

namespace Service
{
    public interface BlockadeService : SharedService
    {
        bool PopupInputBlocked { get; }
        bool PopupsBlocked { get; }
        bool SceneChangeBlocked { get; }
        bool InputBlocked { get; }
        bool ReactionsBlocked { get; }
        bool LowPerformanceBlocked { get; }
        bool TurnActive { get; }
        bool ShotModifiersBlocked { get; }

        void Add(Blockade blockade);
        void Remove(Blockade blockade);

        bool IsBlocked(BlockadeType type);
    }
}
