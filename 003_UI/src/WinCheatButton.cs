/*
 * Debug button that wins the current level on the fifth touch when the cheat config is enabled.
 * Start waits one frame before finding the game view's WinLevel sequence and the current level
 * state, which PressWin needs.
 */
using Sequence;
using UnityEngine;

public class WinCheatButton : MonoBehaviour 
{
    private int touchCount;
    private bool winHandled;
    private WinLevel winLevelSequence;
    private LevelState currentLevel;

    private const int WIN = 5;

    void Start()
    {
        touchCount = 0;
        winHandled = false;
 
        Util.FrameUtil.OnNextFrame(() =>
        {
            var tService = GlobalState.Instance.Services.Get<Service.TransformService>();

            var gvTransform = tService.Get(Registry.TransformUsage.GameView);
            winLevelSequence = gvTransform.GetComponent<WinLevel>();

            currentLevel = Level.levelState;        
        });
    }

    public void OnTouch() 
    {
        touchCount++;

        if (touchCount >= WIN && !winHandled && GlobalState.Instance.Config.cheatConfig.Enable())
        {
            // Set before PressWin so that later touches never start the win sequence again.
            winHandled = true;
            PressWin();
        }
    }

    public void PressWin() 
    {
        SubtractLife();

        currentLevel.remainingBubbles = 1;
        winLevelSequence.Begin(currentLevel);
    }

    private void SubtractLife()
    {
        // A heart is taken only while remainingBubbles still equals initialShotCount.
        if(currentLevel.remainingBubbles == currentLevel.initialShotCount)
        {
            GlobalState.User.purchasables.hearts.quantity -= 1;
        }
    }
}
