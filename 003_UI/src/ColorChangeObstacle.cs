/*
 * Keeps an obstacle bubble's colour in step with a shared colour cycle. When the cycle changes,
 * the model takes the new colour. An active bubble with a ready animator then spins and plays a
 * sound, and it holds a blockade until SetNextColor swaps the axle and blade sprites and releases
 * it. An inactive bubble swaps its sprites at once. On break, a death animation chosen by colour
 * index is queued for both pop and cull.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections.Generic;
using Model;
using Sound;

public sealed class ColorChangeObstacle : BaseColorChangeObstacle
{
    [SerializeField]
    private SoundDefinition spinSound;
    [SerializeField]
    private SpriteSwapData axle;
    [SerializeField]
    private SpriteSwapData blades;
    [SerializeField]
    private Animation.AnimationType[] deathAnimations;

    private ColorCycleDefinition colorCycle;

    #region BaseColorChangeObstacle
    public override void SetNextColor()
    {
        // Colours are read as powers of two, so log base 2 gives the sprite index: colour value 8
        // gives index 3. The clamp keeps the index within the blade sprites; with 4 sprites, value
        // 16 gives 4, which is clamped to 3.
        int colorIndex = (int) Mathf.Round(Mathf.Log((int) color, 2f));
        colorIndex = Mathf.Max(0, Mathf.Min(blades.sprites.Length - 1, colorIndex));

        axle.renderer.sprite = axle.sprites[colorIndex];
        blades.renderer.sprite = blades.sprites[colorIndex];
        // Releases the blockade that OnColorCycleChanged adds before it triggers the spin
        // animation.
        GlobalState.Blockade.Remove(this);
    }
    #endregion

    /// <summary>
    /// Moves the listener from the old cycle to the new one. A null cycle only detaches; otherwise
    /// the cycle's colour is applied at once (the level loading the bubble counts it on the board
    /// after).
    /// </summary>
    public void SetColorCycle(ColorCycleDefinition cycle)
    {
        // Detaches from the previous cycle first, so that an old cycle cannot go on recolouring
        // this bubble.
        if (colorCycle != null)
        {
            colorCycle.RemoveListener(OnColorCycleChanged);
        }

        colorCycle = cycle;

        if (colorCycle != null)
        {
            colorCycle.AddListener(OnColorCycleChanged);
            color = colorCycle.Color;
            Model.ChangeColorButNotCounts(color);
            // Applies the sprites straight away, with no spin animation.
            SetNextColor();
        }
    }

    protected override void RemoveListeners()
    {
        if (colorCycle != null)
        {
            colorCycle.RemoveListener(OnColorCycleChanged);
        }

        base.RemoveListeners();
    }

    protected override void OnBreak(Bubble bubble)
    {
        BaseBubbleDeath delegator = GetComponent<BaseBubbleDeath>();
        // Uses the same power-of-two index as SetNextColor but without the clamp, so
        // deathAnimations needs an entry for every colour index in use.
        int colorIndex = (int) Mathf.Round(Mathf.Log((int) color, 2f));

        // The same animation is queued for both death types, so it plays whether the bubble is
        // popped or culled.
        delegator.AddBlockingEffect(gameObject, deathAnimations[colorIndex], BubbleDeathType.Pop);
        delegator.AddBlockingEffect(gameObject, deathAnimations[colorIndex], BubbleDeathType.Cull);
    }

    #region Event Responders
    private void OnColorCycleChanged(Observable target)
    {
        // Only alive bubbles follow the cycle.
        if (Model.State == BubbleState.Alive)
        {
            BubbleColor colorTarget = (target as ColorCycleDefinition).Color;

            if (colorTarget != color)
            {
                color = colorTarget;
                Model.Color = color;

                if (Model.Active)
                {
                    if (animator != null && 
                        animator.enabled && 
                        animator.isInitialized)
                    {
                        // The blockade stays in place until SetNextColor removes it after the
                        // spin.
                        GlobalState.Blockade.Add(this);
                        animator.SetTrigger(TRIGGER_NAME);
                        PlaySoundEvent.Dispatch(spinSound);
                    }
                } 
                else
                {
                    SetNextColor();
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Pairs a renderer with its sprites, which are indexed by colour index; it is serializable so
    /// the inspector can set it.
    /// </summary>
    [Serializable]
    public sealed class SpriteSwapData
    {
        public SpriteRenderer renderer;
        public Sprite[] sprites;
    }
}
