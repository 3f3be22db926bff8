using System;
using LevelEditor;
using Model;
using UnityEngine;

/// <summary>
/// What a kind of bubble is: its type and colour, the prefab that shows it, its sounds and where
/// the level editor lists it.
/// </summary>
[CreateAssetMenu]
public class BubbleDefinition : ScriptableObject, GameObjectDefinition<BubbleType>
{
    [Serializable]
    public class BubbleSounds
    {
        public AudioClip impact;
    }

    [SerializeField]
    private BubbleType type;

    [SerializeField]
    private BubbleColor color;

    [SerializeField]
    private GameObject prefab;

    [SerializeField]
    private BubbleSounds sounds = new BubbleSounds();

    public EditorPrimaryCategory primaryCategory;
    public EditorSecondaryCategory secondaryCategory;

    public BubbleType Type
    {
        get { return this.type; }
    }

    public BubbleColor Color
    {
        get { return this.color; }
    }

    public GameObject Prefab
    {
        get { return this.prefab; }
    }

    public BubbleSounds Sounds
    {
        get { return this.sounds; }
    }

    /// <summary>
    /// The display colour of the bubble's colour (from its HexColor), white for none or several.
    /// </summary>
    public Color BaseColor
    {
        get
        {
            var field = typeof(BubbleColor).GetField(this.color.ToString());
            var hex = field == null ? null : (HexColorAttribute)Attribute.GetCustomAttribute(field, typeof(HexColorAttribute));
            return hex != null ? hex.Color : UnityEngine.Color.white;
        }
    }

    /// <summary>
    /// A definition made in code for a type that has no asset.
    /// </summary>
    public static BubbleDefinition Create(BubbleType type, BubbleColor color, GameObject prefab)
    {
        BubbleDefinition result = CreateInstance<BubbleDefinition>();
        result.name = type.ToString();
        result.type = type;
        result.color = color;
        result.prefab = prefab;
        result.primaryCategory = PrimaryCategoryOf(type);
        result.secondaryCategory = type == BubbleType.BossTrack ? EditorSecondaryCategory.Boss
            : type == BubbleType.Scout ? EditorSecondaryCategory.Ropes : EditorSecondaryCategory.None;
        return result;
    }

    /// <summary>
    /// The editor's tab of a type, by the ranges of BubbleType: the six colours are Basic (listed in
    /// every tab), the ceiling and colourless none, the specials (100 to 999) Booster, the obstacles
    /// (1000 on) Obstacle, and the boss track and the rope mode's scout (10000 on) Modes, listed in
    /// their secondary tab.
    /// </summary>
    private static EditorPrimaryCategory PrimaryCategoryOf(BubbleType type)
    {
        int value = (int)type;
        if (value < 0)
        {
            return EditorPrimaryCategory.None;
        }
        if (value <= (int)BubbleType.Purple)
        {
            return EditorPrimaryCategory.Basic;
        }
        if (value < (int)BubbleType.Rock)
        {
            return EditorPrimaryCategory.Booster;
        }
        return value < (int)BubbleType.BossTrack ? EditorPrimaryCategory.Obstacle : EditorPrimaryCategory.Modes;
    }
}
