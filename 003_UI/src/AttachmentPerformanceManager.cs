/*
 * Registers itself with a BubblePerformanceManager on a parent, if one exists. ActivationChanged
 * then enables or disables every listed behaviour and activates or deactivates every listed object
 * to match one state.
 */
using System.Collections.Generic;
using UnityEngine;

public class AttachmentPerformanceManager : MonoBehaviour
{
    [SerializeField]
    private List<Behaviour> toggleBehaviours;

    [SerializeField]
    private List<GameObject> toggleObjects;

    private BubblePerformanceManager perfManager;

    public void Start()
    {
        perfManager = GetComponentInParent<BubblePerformanceManager>();
        if (perfManager != null)
        {
            perfManager.AddPerformanceManager(this);
        }
    }

    /// <summary>
    /// Both lists must be assigned in the inspector; each entry is set to the same state.
    /// </summary>
    public void ActivationChanged(bool state)
    {
        int count = toggleBehaviours.Count;
        for (int i = 0; i < count; i++)
        {
            toggleBehaviours[i].enabled = state;
        }
        count = toggleObjects.Count;
        for (int i = 0; i < count; i++)
        {
            toggleObjects[i].SetActive(state);
        }
    }
}
