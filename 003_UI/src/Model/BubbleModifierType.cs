/*
 * Bubble modifier kinds; Random alone carries the BoundModifier attribute. Values are implicit, so
 * reordering members renumbers them.
 */
namespace Model
{
    public enum BubbleModifierType
    {
        RescueTarget,
        [BoundModifier]
        Random,
        BossStartPosition,
        Anchor,
        Rope,
        RopeStopper,
        RopeAnchor,
        ColorCycle,
        TurnCounter,
        RandomColorCycle,
        Shell,
        Bees,
        Ladybug,
        PaperAirplane,
        BoxingGlove
    }
}
