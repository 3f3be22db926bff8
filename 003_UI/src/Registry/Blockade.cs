/*
 * Something that blocks play, identified by its BlockadeType flags.
 */
namespace Registry
{
    public interface Blockade
    {
        BlockadeType BlockadeType { get; }
    }
}
