/*
 * Level modifier configured from a single data string via SetData.
 */
namespace Modifiers
{
    public interface LevelModifier
    {
        void SetData(string data);
    }
}
