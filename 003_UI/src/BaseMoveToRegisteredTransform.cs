/*
 * Base for components that move to a transform registered in TransformService under a usage chosen
 * in the inspector. With moveOnStart set, Move runs at the end of the frame in which Start is
 * called.
 */
using Registry;
using UnityEngine;
using UnityEngine.Serialization;
using Util;

public abstract class BaseMoveToRegisteredTransform : MonoBehaviour {

	[SerializeField]
	protected TransformUsage usage = default;

	[SerializeField]
	[FormerlySerializedAs("moveOnAwake")]
	bool moveOnStart = default;

	public void Start() {
		if (this.moveOnStart) {
			FrameUtil.AtEndOfFrame(this.Move);
		}
	}

	public abstract void Move();

	protected Transform GetRegisteredTransform() {
		return GlobalState.TransformService.Get(this.usage);
	}

}
