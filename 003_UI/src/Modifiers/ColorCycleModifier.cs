/*
 * Drives color-cycle bubbles. In play it gives a ColorChangeObstacle the cycle chosen by the
 * integer in the modifier data, and in the editor it shows a pinwheel sprite with a one-based
 * label. The constructor subscribes to bubble-fired events. Each firing registers an end-of-round
 * handler that waits for a nondestructive phase and then advances every configured cycle. Around
 * that advance it dispatches add-color events for the colors the cycles had before, then
 * remove-color events for those same saved colors.
 */
using System.Collections.Generic;
using System.Linq;
using Model;
using UnityEngine;
using Util.Extensions;

namespace Modifiers {
    [BubbleModifier(BubbleModifierType.ColorCycle)]
    public sealed class ColorCycleModifier : BubbleModifier
    {
        private const string SPRITE_PATH = "Textures/Modifiers/EditorPinwheel";
        /// <summary>
        /// Scratch list of the pre-advance colors, kept so the remove events name exactly the
        /// colors the add events did.
        /// </summary>
        private readonly List<BubbleColor> colors = new List<BubbleColor>();
        /// <summary>
        /// Pinwheel sprite cached after the first editor load.
        /// </summary>
        private Sprite sprite;

        public ColorCycleModifier()
        {
            GlobalState.EventService.AddEventHandler<BubbleFiredEvent>(OnBubbleFiredEvent);
        }

        public override BubbleModifierType ModifierType { get { return BubbleModifierType.ColorCycle; } }

        protected override void ModifyBubbleData(BubbleData bubbleData, BubbleData.ModifierData data)
        {
            // No changes needed
        }

        protected override void ModifyGameObject(GameObject target, BubbleData.ModifierData data, BubbleData bubbleData)
        {
            var obstacle = target.GetComponent<ColorChangeObstacle>();
            if (obstacle != null) {
                // data.data is an index into Configuration.Cycles; for example "2" selects the
                // third cycle, and non-numeric data makes int.Parse throw.
                var cycle = Configuration.Cycles[int.Parse(data.data)];
                obstacle.SetColorCycle(cycle);
            }
        }

        protected override void ModifyEditorObject(GameObject target, BubbleData.ModifierData data, BubbleData bubbleData)
        {
            sprite = sprite ?? GlobalState.AssetService.LoadAsset<Sprite>(SPRITE_PATH);
            SetEditorSprite(target, sprite, false);
            int resourceId = int.Parse(data.data);
            // The label is one-based, so data "0" shows "M1".
            AddTextToBubble(target, string.Format("M{0}", resourceId + 1));
        }

        private void OnBubbleFiredEvent()
        {
            GlobalState.EventService.AddEventHandler<EndOfRoundPhaseEvent>(OnEndOfRoundPhase);
        }

        private void OnEndOfRoundPhase(EndOfRoundPhaseEvent gameEvent)
        {
            // Other activities leave the handler registered so it keeps waiting; removing it here
            // makes each registration run once.
            if (gameEvent.Activity == EndOfRoundActivity.Nondestructive) {
                GlobalState.EventService.RemoveEventHandler<EndOfRoundPhaseEvent>(OnEndOfRoundPhase);

                var cycles = Configuration.Cycles;
                colors.Clear();
                // Snapshot taken before Advance, so both dispatches below use the colors from
                // before the cycles moved.
                colors.AddRange(cycles.Select(cycle => cycle.Color));
                colors.ForEach(BaseBubbleColorEvent<AddBubbleColorEvent>.Dispatch);

                cycles.ForEach(cycle => {
                    cycle.Advance();
                    cycle.NotifyListeners();
                });

                colors.ForEach(BaseBubbleColorEvent<RemoveBubbleColorEvent>.Dispatch);
            }
        }
    }
}
