/*
 * A component holding only a trigger key and a scene name, with no behavior.
 */
using UnityEngine;
using Util;

public class JumpToScene : MonoBehaviour 
{
	public KeyCode triggerKey;
	public string sceneName;
}
