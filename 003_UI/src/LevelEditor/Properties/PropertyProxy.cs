/*
 * Moves one level property from LevelData and back into MutableLevelData.
 */
using UnityEngine;

namespace LevelEditor.Properties
{
    public interface PropertyProxy
    {
        void FromLevelData(Model.LevelData data);
        void ToLevelData(MutableLevelData data);
    }
}
