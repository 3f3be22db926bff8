/*
 * Holds the help definitions and looks them up by bubble type through a dictionary built on the
 * first request.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Model.Help
{
    [CreateAssetMenu( menuName = "SPOP/ObstacleHelpFactory" )]
    public sealed class ObstacleHelpFactory : ScriptableObject
    {
        [SerializeField]
        private ObstacleHelpDefinition[] definitions;

        private Dictionary<BubbleType, ObstacleHelpDefinition> lookup;

        public ObstacleHelpDefinition GetDefinition( BubbleType type )
        {
            // ToDictionary throws ArgumentException if two definitions share a type. A type with
            // no definition returns null.
            lookup = lookup ?? definitions.ToDictionary( d => d.Type );
            
            return lookup.ContainsKey( type ) ? lookup[ type ] : null;
        }

        public ObstacleHelpDefinition[] Definitions { get { return definitions; } }

        private void OnValidate()
        {
            // Editing the asset drops the cache so the next lookup rebuilds it from the edited
            // array.
            lookup = null;
        }
    }
}
