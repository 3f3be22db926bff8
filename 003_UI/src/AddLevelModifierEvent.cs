/*
 * Unpooled game event carrying a level modifier type and its string data, both set once by the
 * constructor.
 */
using Model;

public sealed class AddLevelModifierEvent : GameEvent
{
    public LevelModifierType type;
    public string data;

    public AddLevelModifierEvent(LevelModifierType type, string data)
    {
        this.type = type;
        this.data = data;
    }
}
