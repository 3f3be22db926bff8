/*
 * Describes a bubble modifier: its type, settable string data, and sprite.
 */
using UnityEngine;

namespace Model
{
    public interface BubbleModifierInfo
    {
        BubbleModifierType Type { get; }
        string Data { get; set; }
        Sprite Sprite { get; }
    }
}
