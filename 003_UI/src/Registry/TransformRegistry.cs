/*
 * Maps each TransformUsage to one Transform so code can look up scene elements by role.
 */
using System.Collections.Generic;
using Service;
using UnityEngine;

namespace Registry {
  public class TransformRegistry : TransformService, SharedService {
    private readonly Dictionary<TransformUsage, Transform> elements 
      = new Dictionary<TransformUsage, Transform>();

    public void Register(Transform transform, TransformUsage usage) {
      // A duplicate is reported but still replaces the earlier entry.
      if (elements.ContainsKey(usage)) {
        LogHelper.SendReport(
            "Duplicate Transform Registration",
            string.Format("{0} TransformUsage type {1} already registered.", 
                transform.name, usage),
            null
        );
      }
      elements[usage] = transform;
    }

    public void Unregister(Transform transform, TransformUsage usage) {
      Transform t;
      // Removes only when this exact transform holds the slot, so a replaced owner can't remove
      // its successor.
      if (elements.TryGetValue(usage, out t) && t == transform) {
        elements.Remove(usage);
      }
    }

    public Transform Get(TransformUsage usage) {
      Transform t;
      // Missing usages give null, and Get<T> also gives null on a type mismatch.
      elements.TryGetValue(usage, out t);
      return t;
    }

    public T Get<T>(TransformUsage usage) where T : Transform {
      return Get(usage) as T;
    }
  }
}
