/*
 * Names Unity layer indices 0–31; explicit values keep each member on its layer number.
 */
using UnityEngine;


public enum Layers
{
    Default,
    TransparentFX,
    IgnoreRayCast,
    Water = 4,
    UI = 5,
    FallingObjects = 8,
    Walls,
    GameObjects,
    CullingBoundary,
    GameviewBoundary,
    ShooterWallOnly,
    // Unused
    Shooter = 23,
    LowPhysics,
    ShooterIgnore,

    PreviewRendering = 30,

    // UI
    TopUI = 31
}
