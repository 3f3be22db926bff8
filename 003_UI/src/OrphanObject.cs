/*
 * On every enable, waits one frame, then detaches this object to the scene root, keeping its world
 * position.
 */
using System.Collections;
using UnityEngine;

public class OrphanObject : MonoBehaviour
{
    protected void OnEnable()
    {
        StartCoroutine(OrphanSelf());
    }

    protected IEnumerator OrphanSelf()
    {
        yield return null;
        transform.SetParent(null, true);
    }
}
