/*
 * Base for components that move something to the transform registered under a TransformUsage.
 * Subclasses implement Move and look up the target with GetRegisteredTransform. When moveOnStart
 * is set, Move is deferred through FrameUtil.AtEndOfFrame.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Serialization;

using Registry;
using Service;
using Util;

public abstract class BaseMoveToRegisteredTransform : MonoBehaviour {
    [SerializeField] protected TransformUsage usage;
    [SerializeField][FormerlySerializedAs("moveOnAwake")] private bool moveOnStart;

    public void Start() {
        if (moveOnStart) {
            FrameUtil.AtEndOfFrame(Move);
        }
    }

    public abstract void Move();

    protected Transform GetRegisteredTransform() {
        return GlobalState.TransformService.Get(usage);
    }
}
