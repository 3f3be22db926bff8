/*
 * Turns a colored bubble into a dice bubble whose color changes on hits. Preparing bubble data
 * moves one count from the original color type to Dice and appends the original color, so the data
 * becomes "index,color". The game-object step splits that string to set the starting color and the
 * Dice list picked by the index. In the editor it labels the bubble with the one-based index and,
 * unless a Random modifier is present, shows a per-color dice sprite that falls back to the
 * colorless one.
 */
using System.Collections.Generic;
using System.Linq;
using Model;
using UnityEngine;

namespace Modifiers {
    [BubbleModifier(BubbleModifierType.RandomColorCycle)]
    public sealed class RandomColorModifier : BubbleModifier
    {
        private const int INITIAL_COLOR = 1;
        private const int CONFIGURATION_INDEX = 0;
        private const string SPRITE_PATH = "Textures/Modifiers/EditorDice/";

        /// <summary>
        /// Sprites keyed by bubble type, built on first editor use from SPRITE_PATH plus each
        /// type's name.
        /// </summary>
        private Dictionary<BubbleType, Sprite> sprites;

        /// <summary>
        /// Only these six types map to a color; for any other type the lookup in ModifyBubbleData
        /// throws.
        /// </summary>
        private Dictionary<BubbleType, BubbleColor> colorMap = new Dictionary<BubbleType, BubbleColor>() {
            {BubbleType.Blue, BubbleColor.Blue},
            {BubbleType.Red, BubbleColor.Red},
            {BubbleType.Yellow, BubbleColor.Yellow},
            {BubbleType.Green, BubbleColor.Green},
            {BubbleType.Purple, BubbleColor.Purple},
            {BubbleType.Pink, BubbleColor.Pink}
        };

        public RandomColorModifier()
        {
        }

        public override BubbleModifierType ModifierType { get { return BubbleModifierType.RandomColorCycle; } }

        protected override void ModifyBubbleData(BubbleData bubbleData, BubbleData.ModifierData data)
        {
            Configuration.Counts[bubbleData.Type]--;
            // This must run before the retype to Dice because the color comes from the original
            // type; for example, a Red bubble with data "1" becomes "1,Red".
            data.data += "," + colorMap[bubbleData.Type];
            bubbleData.Type = BubbleType.Dice;
            // Dice may have no count entry yet, so one is created at zero before incrementing.
            if (!Configuration.Counts.ContainsKey(bubbleData.Type)) {
                Configuration.Counts.Add(bubbleData.Type, 0);
            }
            Configuration.Counts[bubbleData.Type]++;
        }

        protected override void ModifyGameObject(GameObject target, BubbleData.ModifierData data, BubbleData bubbleData)
        {
            var component = target.GetComponent<RandomOnHitColorChanger>();
            if (component != null) {
                // Expects the "index,color" form built by ModifyBubbleData; part 0 selects from
                // Configuration.Dice and part 1 parses as a BubbleColor.
                var modifierData = data.data.Split(new[]{','});
                component.SetInitialColor(EnumExtensions.Parse<BubbleColor>(modifierData[1]));
                var list = Configuration.Dice[int.Parse(modifierData[0])];
                component.SetColorList(list);
            }
        }

        protected override void ModifyEditorObject(GameObject target, BubbleData.ModifierData data, BubbleData bubbleData)
        {
            // Expects the plain index form here; for example "0" gives the label "D1".
            var cycleNumber = int.Parse(data.data);
            AddTextToBubble(target, string.Format("D{0}", cycleNumber + 1));

            if (bubbleData.modifiers.All(m => m.type != BubbleModifierType.Random)) {
                sprites = sprites ?? colorMap.Keys.Concat(new[] { BubbleType.Colorless })
                    .ToDictionary(type => type, type => GlobalState.AssetService.LoadAsset<Sprite>(SPRITE_PATH + type));
                Sprite sprite;
                // Types outside the six colors, Dice included, use the colorless sprite.
                if (!sprites.TryGetValue(bubbleData.Type, out sprite)) {
                    sprite = sprites[BubbleType.Colorless];
                }
                SetEditorSprite(target, sprite, false);
            }
        }
    }
}
