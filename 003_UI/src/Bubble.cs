/*
 * Defines the shared bubble vocabulary: colors as combinable bit flags, bubble kinds as numeric
 * codes, special flags, states, hex directions in degrees, queue and level types, end-of-round
 * activities, and an event exposing a bubble model.
 */
using System;
using UnityEngine;

using Color = UnityEngine.Color;
using Random = UnityEngine.Random;

/// <summary>
/// All information related to bubble color.
/// </summary>
[Flags]
public enum BubbleColor
{
    None = 0,
    /// <summary>
    /// Each single color has a HexColor display value of six hex digits; None and Rainbow have
    /// none.
    /// </summary>
    [Model.HexColor("3484d8")] Blue = 0x1,
    [Model.HexColor("d22d2b")] Red = 0x2,
    [Model.HexColor("ea9115")] Yellow = 0x4,
    [Model.HexColor("11952a")] Green = 0x8,
    [Model.HexColor("891fc4")] Purple = 0x10,
    [Model.HexColor("e746a1")] Pink = 0x20,

    /// <summary>
    /// Equals 0x3F, so a test like (c &amp; BubbleColor.Blue) != 0 is also true for Rainbow, which
    /// therefore passes every single-color check.
    /// </summary>
    Rainbow = 0x1 | 0x2 | 0x4 | 0x8 | 0x10 | 0x20

}

/// <summary>
/// All information related to the BubbleType.
/// Court should have it's own bubble enum since court art is constant.
/// </summary>
public enum BubbleType
{ 
    /// <summary>
    /// The codes are plain values, not flags, grouped by range (colors 0–5, specials from 100,
    /// obstacles from 1000), and declaration order does not follow them. Colors are ordered
    /// differently from BubbleColor (here Yellow = 1 and Red = 2; there Red = 0x2 and Yellow =
    /// 0x4), so converting needs an explicit mapping, not a cast or shift.
    /// </summary>
    Colorless = -2,
    Ceiling = -1,
    Blue = 0,
    Yellow = 1,
    Red = 2,
    Green = 3,
    Pink = 4,
    Purple = 5,
    Rainbow = 100,
    Fireworks = 102,
    Rock = 1000,
    Cloud = 1001,
    Soap = 1002,
    Dandelion = 1003,
    Flower = 1004,
    Pinwheel = 1005,
    [LevelEditor.DefaultModifiers(Model.BubbleModifierType.TurnCounter)]
    Whirlwind = 1006,
    Spike = 1007,
    Dice = 1008,
    Leaf = 1009,
    JarBlue = 1010,
    JarYellow = 1011,
    JarRed = 1012,
    JarGreen = 1013,
    JarPink = 1014,
    JarPurple = 1015,
    Shell = 1016,
    Bees = 1017,
    Ladybug = 1018,
    PaperAirplane = 1019,
    Butterfly = 101,
    PopperWest = 103,
    PopperNorthWest = 104,
    PopperNorthEast = 105,
    PopperEast = 106,
    PopperSouthEast = 107,
    PopperSouthWest = 108,
    DiscoBall = 109,
    BoxingGlove = 111,
    SoapBarBlue = 150,
    SoapBarYellow = 151,
    SoapBarRed = 152,
    SoapBarGreen = 153,
    SoapBarPink = 154,
    SoapBarPurple = 155,
    Gumball = 160,
    EraserBlue = 200,
    EraserYellow = 201,
    EraserRed = 202,
    EraserGreen = 203,
    EraserPink = 204,
    EraserPurple = 205,
    PowerUpBlue = 300,
    PowerUpYellow = 301,
    PowerUpRed = 302,
    PowerUpGreen = 303,
    PowerUpPink = 304,
    PowerUpPurple = 305,
    TV = 400,
    BossTrack = 10000,
    Scout = 10001
}

[Flags]
public enum BubbleSpecialFlags
{
    Unpoppable = 1 << 0
}

public enum BubbleSubState
{
    None = 0,
    Invincible
}

public enum BubbleDirection
{
    /// <summary>
    /// Angles in degrees, 60 apart and counter-clockwise from East, giving the six neighbor
    /// directions of a hex grid; NorthWest = 120 is East turned two steps.
    /// </summary>
    East = 0,
    NorthEast = 60,
    NorthWest = 120,
    West = 180,
    SouthWest = 240,
    SouthEast = 300
}

public enum BubbleDeathType
{
    Pop,
    Cull
}

public enum StateTransitionType
{
    Enter,
    Exit,
    EnterAndExit
}

public enum BubbleState 
{
    None, //if bubble state is none then go below rows
    Alive, //puzzle bubbles are alive
    Replaced, //shot bubbles that replaced a puzzle bubbles
    Locked,
    Dead
}

/// <summary>
/// Queue type
/// </summary>
public enum BubbleQueueType
{
    WeightedBubbleQueue = 0,
    BucketBubbleQueue = 1
}

public enum LevelType
{
    Rescue = 0,
    Boss = 1,
    Rope = 2
}

public enum EndOfRoundActivity
{
    Whirlwind,
    Nondestructive,
    Dice,
    Shell
}

public interface BubbleModelEvent : GameEvent
{
    Bubble Model { get; }
}
