// The player's hand in a run (`play`): between turns it presses the pointer at the lowest board
// bubble of the shooter's colour (or the lowest one), holds it while the aim line follows, and lets
// go to fire. It goes through the engine stand-in's input, as a touch would. A popup on show it
// leaves by its affirmative button (the popups' art does not exist, so the button is pressed in code);
// a slide-out notice, whose animation (art) would end it, it puts away after a second.
using Model;
using UnityEngine;
using UnityEngine.StandIn;

internal sealed class AutoPlayer : MonoBehaviour
{
    /// <summary>
    /// Frames the pointer is held before it is let go.
    /// </summary>
    private const int HOLD_FRAMES = 3;

    /// <summary>
    /// Frames a slide-out notice shows (a second at the engine's step).
    /// </summary>
    private const int SLIDEOUT_FRAMES = 50;

    private int held;

    private void Update()
    {
        Slideout.SlideoutInstance slideout = FindObjectOfType<Slideout.SlideoutInstance>();
        if (slideout != null)
        {
            if (++this.held > SLIDEOUT_FRAMES)
            {
                this.held = 0;
                Destroy(slideout.gameObject);
            }
            return;
        }

        UI.Popup.Popup shown = GlobalState.PopupService.CurrentPopup;
        if (shown != null)
        {
            Device.PointerHeld = false;
            if (++this.held > HOLD_FRAMES)
            {
                this.held = 0;
                shown.Affirmative();
            }
            return;
        }

        AimLine aimLine = FindObjectOfType<AimLine>();
        LevelLoader loader = FindObjectOfType<LevelLoader>();
        bool ready = aimLine != null && aimLine.shooterBubble != null && loader != null
            && !GlobalState.Blockade.InputBlocked && !GlobalState.Blockade.TurnActive;
        if (!ready || this.held >= HOLD_FRAMES)
        {
            Device.PointerHeld = false;
            this.held = 0;
            return;
        }

        if (this.held == 0)
        {
            BubbleColor color = aimLine.shooterBubble.GetComponent<BubbleModelBehaviour>().Model.Color;
            Vector3 target = Vector3.zero;
            bool matched = false;
            bool found = false;
            foreach (BubbleData data in loader.bubbleMap.Values)
            {
                if (data.model == null || !data.model.IsAlive)
                {
                    continue;
                }
                bool match = data.model.Color == color;
                Vector3 position = data.model.gameObject.transform.position;
                if (!found || (match && !matched) || (match == matched && position.y < target.y))
                {
                    target = position;
                    matched = match;
                    found = true;
                }
            }
            Device.PointerPosition = Level.MainCamera.WorldToScreenPoint(target);
        }
        Device.PointerHeld = true;
        this.held++;
    }
}
