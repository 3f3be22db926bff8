using System;
using System.Collections.Generic;
using System.Linq;
using Model;
using UnityEngine;

namespace Modifiers
{
    /// <summary>
    /// Finds the modifier classes by their attributes: one shared instance of the class marked
    /// [BubbleModifier(type)] per bubble modifier type, and a new instance of the class marked
    /// [LevelModifier(type)] for each level modifier added. The level loader runs a bubble's
    /// modifiers through ModifyBubbleData before its object is built and ModifyGameObject after.
    /// </summary>
    public static class BubbleModifierFactory
    {
        private static Dictionary<BubbleModifierType, Type> bubbleModifierTypes;
        private static Dictionary<LevelModifierType, Type> levelModifierTypes;
        private static readonly Dictionary<BubbleModifierType, BubbleModifier> modifiers = new Dictionary<BubbleModifierType, BubbleModifier>();

        /// <summary>
        /// The modifier of the type, or null when no class handles it.
        /// </summary>
        public static BubbleModifier GetModifier(BubbleModifierType type)
        {
            if (bubbleModifierTypes == null)
            {
                bubbleModifierTypes = FindTypes<BubbleModifierAttribute, BubbleModifierType>(a => a.ModifierType);
            }
            BubbleModifier modifier;
            if (!modifiers.TryGetValue(type, out modifier) || modifier == null)
            {
                Type modifierType;
                modifier = bubbleModifierTypes.TryGetValue(type, out modifierType) ? (BubbleModifier)Activator.CreateInstance(modifierType) : null;
                modifiers[type] = modifier;
            }
            return modifier;
        }

        /// <summary>
        /// A new level modifier of the type holding the data, or null when no class handles it.
        /// </summary>
        public static LevelModifier CreateLevelModifier(LevelModifierType type, string data)
        {
            if (levelModifierTypes == null)
            {
                levelModifierTypes = FindTypes<LevelModifierAttribute, LevelModifierType>(a => a.ModifierType);
            }
            Type modifierType;
            if (!levelModifierTypes.TryGetValue(type, out modifierType))
            {
                Debug.LogWarning("No level modifier for " + type);
                return null;
            }
            var modifier = (LevelModifier)Activator.CreateInstance(modifierType);
            modifier.SetData(data);
            return modifier;
        }

        public static void ModifyBubbleData(BubbleData bubbleData, PuzzleConfiguration configuration)
        {
            ForEachModifier(bubbleData, configuration, (modifier, data) => modifier.ApplyBubbleData(bubbleData, data));
        }

        public static void ModifyGameObject(GameObject target, BubbleData bubbleData, PuzzleConfiguration configuration)
        {
            ForEachModifier(bubbleData, configuration, (modifier, data) => modifier.ApplyGameObject(target, data, bubbleData));
        }

        /// <summary>
        /// Drops the shared instances (they hold the configuration of the last puzzle built).
        /// </summary>
        public static void Clear()
        {
            modifiers.Clear();
        }

        private static void ForEachModifier(BubbleData bubbleData, PuzzleConfiguration configuration, Action<BubbleModifier, BubbleData.ModifierData> action)
        {
            if (bubbleData.modifiers == null)
            {
                return;
            }
            foreach (var data in bubbleData.modifiers.ToArray())
            {
                var modifier = GetModifier(data.type);
                if (modifier != null)
                {
                    modifier.Configuration = configuration;
                    action(modifier, data);
                }
            }
        }

        private static Dictionary<TKey, Type> FindTypes<TAttribute, TKey>(Func<TAttribute, TKey> key) where TAttribute : Attribute
        {
            var result = new Dictionary<TKey, Type>();
            foreach (var type in typeof(BubbleModifierFactory).Assembly.GetTypes())
            {
                if (type.IsAbstract)
                {
                    continue;
                }
                foreach (TAttribute attribute in type.GetCustomAttributes(typeof(TAttribute), false))
                {
                    result[key(attribute)] = type;
                }
            }
            return result;
        }
    }
}
