/*
 * Empty editor-mode component that requires a MapNodeAnchorData on its object.
 */
using UI.Map;
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(MapNodeAnchorData))]
public class MapNodeGizmo : MonoBehaviour {

}
