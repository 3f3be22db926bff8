using System.Collections.Generic;
using System.Linq;
using Model;
using UnityEngine;

/// <summary>
/// Makes the bubbles of a level: for a bubble's data it finds the definition of its type (a random
/// bubble rolls its type from the puzzle's randomizers), builds the view from the prefab and joins
/// it to a new Bubble model.
/// </summary>
[CreateAssetMenu]
public class BubbleFactory : ScriptableObject
{
    private const string PATH = "BubbleFactory";

    private static BubbleFactory factory;

    [SerializeField]
    private List<BubbleDefinition> bubbles = new List<BubbleDefinition>();

    /// <summary>
    /// The randomizers of the puzzle being built.
    /// </summary>
    public PuzzleConfiguration Configuration { get; set; }

    public List<BubbleDefinition> Bubbles
    {
        get { return this.bubbles; }
    }

    public static BubbleFactory GetFactory()
    {
        if (factory == null)
        {
            factory = Resources.Load<BubbleFactory>(PATH);
            if (factory == null)
            {
                factory = CreateInstance<BubbleFactory>();
            }
        }
        return factory;
    }

    /// <summary>
    /// The definition of a type; a type with no asset gets a plain one of its colour.
    /// </summary>
    public BubbleDefinition GetDefinition(BubbleType type)
    {
        BubbleDefinition definition = this.bubbles.FirstOrDefault(d => d != null && d.Type == type);
        if (definition == null)
        {
            definition = BubbleDefinition.Create(type, ColorOf(type), null);
            this.bubbles.Add(definition);
        }
        return definition;
    }

    public GameObject Create(BubbleData data)
    {
        Modifiers.BubbleModifierFactory.ModifyBubbleData(data, this.Configuration);
        BubbleType type = this.ResolveType(data);
        data.Type = type;
        BubbleDefinition definition = this.GetDefinition(type);
        GameObject view = definition.Prefab != null ? Instantiate(definition.Prefab) : PlainView(type);
        view.name = type + " " + data.X + "," + data.Y;
        if (view.GetComponent<BubbleAttachments>() == null)
        {
            view.AddComponent<BubbleAttachments>();
        }
        if (view.GetComponent<BaseBubbleDeath>() == null)
        {
            view.AddComponent<BubbleDeath>();
        }

        var model = new Bubble(view, type, definition.Color);
        model.definition = definition;
        model.IsRoot = type == BubbleType.Ceiling;
        data.model = model;
        foreach (BubbleModelBehaviour behaviour in view.GetComponentsInChildren<BubbleModelBehaviour>(true))
        {
            behaviour.SetModel(model);
        }
        // Modifiers may change the type here (e.g. a ladybug or a paper airplane).
        Modifiers.BubbleModifierFactory.ModifyGameObject(view, data, this.Configuration);
        model.type = data.Type;
        return view;
    }

    /// <summary>
    /// The view of a type without a prefab holds the body a board bubble has: at rest, kinematic.
    /// </summary>
    private static GameObject PlainView(BubbleType type)
    {
        var view = new GameObject(type.ToString());
        view.AddComponent<Rigidbody2D>().isKinematic = true;
        return view;
    }

    private BubbleType ResolveType(BubbleData data)
    {
        BubbleData.ModifierData random = data.modifiers == null ? null : data.modifiers.FirstOrDefault(m => m.type == BubbleModifierType.Random);
        int index;
        if (random != null && this.Configuration != null && int.TryParse(random.data, out index)
            && index >= 0 && index < this.Configuration.Randoms.Length)
        {
            return this.Configuration.Randoms[index].GetValue();
        }
        return data.Type;
    }

    /// <summary>
    /// Plain colours and their eraser, soap bar, power-up and jar variants share the colour order
    /// of the plain types.
    /// </summary>
    public static BubbleColor ColorOf(BubbleType type)
    {
        int value = (int)type;
        if (type == BubbleType.Rainbow)
        {
            return BubbleColor.Rainbow;
        }
        if (value >= (int)BubbleType.JarBlue && value <= (int)BubbleType.JarPurple)
        {
            return BaseBubbleQueue.ColorOf((BubbleType)(value - (int)BubbleType.JarBlue));
        }
        foreach (int baseValue in new[] { 0, 150, 200, 300 })
        {
            if (value >= baseValue && value <= baseValue + 5)
            {
                return BaseBubbleQueue.ColorOf((BubbleType)(value - baseValue));
            }
        }
        return BubbleColor.None;
    }
}
