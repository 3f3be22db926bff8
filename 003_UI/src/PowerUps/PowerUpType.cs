/*
 * Power-up colors each take one bit so a value can hold several at once; the paired members name
 * two-color unions, e.g. BlueRed = 1 | 4 = 5.
 */
using System;

namespace PowerUps
{
    /// <summary>
    /// Defines powerup types. Each powerup is a Flag, so. they can be multiple at once.
    /// </summary>
    [Flags]
    public enum PowerUpType
    {
        Empty = 0,
        Blue = 1,
        Yellow = 1 << 1,
        Red = 1 << 2,
        Green = 1 << 3,
        Pink = 1 << 4,
        Purple = 1 << 5,
        BlueYellow = Blue | Yellow,
        BlueRed = Blue | Red,
        BlueGreen = Blue | Green,
        BluePink = Blue | Pink,
        BluePurple = Blue | Purple,
        YellowRed = Yellow | Red,
        YellowGreen = Yellow | Green,
        YellowPink = Yellow | Pink,
        YellowPurple = Yellow | Purple,
        RedGreen = Red | Green,
        RedPink = Red | Pink,
        RedPurple = Red | Purple,
        GreenPink = Green | Pink,
        GreenPurple = Green | Purple,
        PinkPurple = Pink | Purple,
        /// <summary>
        /// TripleCombo is its own bit (64), not a union of three colors.
        /// </summary>
        TripleCombo = 1 << 6,
        /// <summary>
        /// FourCombo is 64 | 1 = 65, so a HasFlag(TripleCombo) or HasFlag(Blue) test also matches
        /// it.
        /// </summary>
        FourCombo = TripleCombo | Blue,
    }
}
