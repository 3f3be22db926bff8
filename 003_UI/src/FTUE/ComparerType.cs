/*
 * Comparison bit flags that combine, e.g. LesserEqual = Lesser | Equals = 1 | 2 = 3.
 */
using System;
namespace FTUE
{
    [Flags]
    public enum ComparerType
    {
        Lesser = 1,
        Equals = 2,
        Greater = 4,

        LesserEqual = Lesser | Equals,
        GreaterEqual = Greater | Equals,
    }
}
