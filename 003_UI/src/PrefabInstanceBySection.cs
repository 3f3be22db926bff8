/*
 * Picks the prefab by the current game section. The first list entry whose Section equals
 * GlobalState's CurrentGameSection wins, and the default prefab is used when none matches.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class PrefabInstanceBySection : PrefabInstance2D
{
    #region SERIALIZED FIELDS

    [Header("Section Prefabs")]
    [SerializeField]
    private List<PrefabInstanceSection> sectionprefabs;

    #endregion

    protected override void Create()
    {
        this.Create(this.GetPrefab());
    }

    private GameObject GetPrefab()
    {
        PrefabInstanceSection match = this.sectionprefabs.FirstOrDefault(section => section.Section == GlobalState.Instance.CurrentGameSection);
        // A matching entry with an empty Prefab yields null, so nothing is created and the default
        // is not used instead.
        return match == null ? this.prefab : match.Prefab;
    }

    [System.Serializable]
    private class PrefabInstanceSection
    {
        [SerializeField]
        public GameSection Section;

        [SerializeField]
        public GameObject Prefab;
    }
}
