/*
 * Looks up modifier definitions in a scriptable list by linear scan, returning the first match in
 * list order or null when nothing matches.
 */
using System;
using Model;
using UnityEngine;
using Util;

namespace Modifiers {
    public class BubbleModifierList : ScriptableList<BubbleModifierDefinition> {
        /// <summary>
        /// Both type and data must match; data uses string equality, so a null argument matches
        /// only a definition whose Data is null.
        /// </summary>
        public BubbleModifierDefinition GetDefinitionFromTypeAndData(BubbleModifierType type, string data)
        {
            foreach (var definition in items) {
                if (type == definition.Type && data == definition.Data) {
                    return definition;
                }
            }
            return null;
        }

        /// <summary>
        /// Data is ignored here, so when several definitions share a type the earliest one in the
        /// list wins.
        /// </summary>
        public BubbleModifierDefinition GetDefinitionFromType(BubbleModifierType type)
        {
            foreach (var definition in items) {
                if (type == definition.Type) {
                    return definition;
                }
            }
            return null;
        }
    }
}
