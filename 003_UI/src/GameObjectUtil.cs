/*
 * Static GameObject helpers: toggling many objects at once while skipping null entries, and
 * building an object's slash-separated path from its topmost parent down.
 */
using UnityEngine;
using System.Collections.Generic;

public static class GameObjectUtil
{
    public static void SetActive(IEnumerable<GameObject> objects, bool active)
    {
        foreach (var gameObject in objects)
        {
            if (gameObject != null)
                gameObject.SetActive(active);
        }
    }

    public static string FullName(GameObject gameObject)
    {
        var fullName = gameObject.name;
        var parentTransform = gameObject.transform.parent;
        while (parentTransform != null)
        {
            // Each parent is prefixed in turn, so Button under Panel under Canvas gives
            // "Canvas/Panel/Button".
            fullName = string.Format("{0}/{1}", parentTransform.name, fullName);
            parentTransform = parentTransform.parent;
        }
        return fullName;
    }
}
