/*
 * Minimal definition contract: a read-only Type of the given enum type.
 */
namespace Model {
    public interface BaseDefinition<out DefinitionEnumType> {
        DefinitionEnumType Type { get; }
    }
}
