/*
 * An empty component that is set to also run in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ButtonNameUpdater : MonoBehaviour
{
}
