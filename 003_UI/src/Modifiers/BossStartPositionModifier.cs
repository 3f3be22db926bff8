/*
 * Registers the boss start position modifier type and supplies its sprite name; beyond these two
 * values it adds nothing of its own to the bubble.
 */
using UnityEngine;

using gs;
using gs.data;
using gs.data.helpers;

using Model;
using Analytics.Events;
using Util;
using UI;

namespace Modifiers
{
    [BubbleModifier(BubbleModifierType.BossStartPosition)]
    public class BossStartPositionModifier : EditorBubbleModifier
    {
        public override BubbleModifierType ModifierType
        {
            get
            {
                return BubbleModifierType.BossStartPosition;
            }
        }

        public override string SpriteName
        {
            get
            {
                return "Boss Start Position Modifier";
            }
        }
    }
}
