/*
 * Shared service that creates animations by type, optionally under a parent, and preloads a count
 * of them.
 */
using UnityEngine;

using Animation;

namespace Service
{
    public interface AnimationService : SharedService
    {
        GameObject CreateByType(AnimationType type, Transform parent = null);
        void Preload(AnimationType type, int count);
    }
}
