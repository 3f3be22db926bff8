/*
 * Enumerates the game moments that can trigger a tutorial step, from level start and popups to
 * quest or tutorial completion.
 */
namespace FTUE
{
    public enum TutorialTrigger
    {
        LevelStart,
        LevelComplete,
        PreLevelPopup,
        PostLevelPopup,
        SagaMap,
        OutOfMoves,
        PowerUpFill,
        TutorialComplete,
        BubbleColorEliminated,
        BossTookDamage,
        PopupLaunched,
        InMap,
        QuestComplete,
        TutorialCompleteInGame,
    }
}
