/*
 * Instantiates a prefab as a child of this object at play time, in Awake or, when runOnStart is
 * set, in Start, so exactly one of the two callbacks creates it. Subclasses override Create() to
 * pick a different prefab, and a context-menu preview builds an unsaved copy in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PrefabInstance2D : MonoBehaviour
{
    #region PRIVATE KEYS

    private static readonly Color INACTIVE_GIZMO_COLOR = new Color(0, 0, 0, 0);
    private static readonly Color SELECT_GIZMO_COLOR = new Color(0, 0, 1, 0.2f);

    #endregion

    #region SERIALIZED FIELDS

    [Header("Default Prefab")]
    [SerializeField]
    protected GameObject prefab;

    [SerializeField]
    private bool runOnStart;

    #endregion

    public void Awake()
    {
        if (Application.isPlaying && !runOnStart)
        {
            this.Create();
        }
    }

    public void Start()
    {
        if (Application.isPlaying && runOnStart)
        {
            this.Create();
        }
    }

    [ContextMenu("Do Preview")]
    public void DoInstatiation()
    {
        GameObject go = Instantiate(this.prefab, this.transform, false);
        // These flags keep the preview copy out of saved scenes and builds, so it exists only for
        // checking the layout.
        go.hideFlags = HideFlags.DontSaveInBuild | HideFlags.DontSaveInEditor;
        go.name += " PREVIEW ONLY";
    }

    protected virtual void Create()
    {
        this.Create(this.prefab);
    }

    protected virtual void Create(GameObject go)
    {
        // A null prefab, including one a subclass picks, creates nothing and raises no error.
        if (go != null)
        {
            GameObject.Instantiate(go, this.transform, false);
        }
    }
}
