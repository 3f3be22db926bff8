/*
 * Instantiates a copy of a prefab under each direct child of a transform that passes a filter, and
 * places each copy at its child's local origin.
 */
using Registry;
using UnityEngine;
using UnityEngine.UI;

public static class AddObjectToChildren
{
    public delegate bool Filter(GameObject gameObject);

    public static void AddObject(Transform transform, GameObject prefab)
    {
        // This overload uses a filter that accepts every child.
        AddObject(transform, prefab, o => true);
    }

    public static void AddObject(Transform transform, GameObject prefab, Filter filter)
    {
        for (int i = 0, n = transform.childCount; i < n; i++)
        {
            Transform child = transform.GetChild(i);

            if (filter(child.gameObject))
            {
                GameObject newChild = Object.Instantiate(prefab);
                Vector3 p = Vector3.zero;
                // SetParent with one argument keeps the world position, so localPosition is set
                // afterwards to move the copy onto the child's origin.
                newChild.transform.SetParent(child);
                newChild.transform.localPosition = p;
            }
        }
    }
}
