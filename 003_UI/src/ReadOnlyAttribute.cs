/*
 * Empty PropertyAttribute subclass that marks serialized fields and carries no data.
 */
using UnityEngine;

public class ReadOnlyAttribute : PropertyAttribute
{
}
