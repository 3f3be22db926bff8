/*
 * Switches a bubble's rope physics, layer, listed components, listed child objects and registered
 * attachment managers on or off together, whenever its model raises an activation change or
 * ForceActive or ForceInactive is called. SetModel on the base caches the Rigidbody2D and then
 * subscribes ActivationChanged to the model, and Start forces the inactive state. Attachment
 * managers that register later are told the stored state at once, so they match changes made
 * before they joined.
 */
using System.Collections.Generic;
using UnityEngine;

public class BubblePerformanceManager : BubbleModelBehaviour
{
    /// <summary>
    /// Layer indices: one for inactive bubbles, one for active ones, and one treated as a highlight
    /// that ActivationChanged never overwrites.
    /// </summary>
    private const int DISABLED_LAYER = 24;
    private const int DEFAULT_LAYER = 10;
    private const int HIGHLIGHT_LAYER = 23;
    
    [SerializeField]
    private List<Behaviour> toggleBehaviours;
    [SerializeField]
    private List<GameObject> toggleObjects;

    private readonly List<AttachmentPerformanceManager> childManagers
        = new  List<AttachmentPerformanceManager> ();
    
    private Rigidbody2D body;
    private bool currentState;
    private DistanceJoint2D[] joints;

    public void Awake()
    {
        // Null entries are removed once here so the toggle loops in ActivationChanged can index
        // the lists without null checks.
        toggleBehaviours.RemoveAll(x => x == null);
        toggleObjects.RemoveAll(x => x == null);
    }

    void Start()
    {
        ForceInactive();
    }
    
    public void AddPerformanceManager (AttachmentPerformanceManager newManager) {
        childManagers.Add (newManager);
        // The new child is synced with the last stored state right away instead of waiting for the
        // next change.
        newManager.ActivationChanged(currentState);
    }
    
    public void RemovePerformanceManager (AttachmentPerformanceManager manager) {
        childManagers.Remove(manager);
    }

    /// <summary>
    /// Only reached from ActivationChanged when the object is not on the highlight layer, and reads
    /// currentState, so that field must already hold the new state.
    /// </summary>
    public virtual void UpdateLayer() 
    {
        gameObject.layer = currentState ? DEFAULT_LAYER : DISABLED_LAYER;
    }
    
    public void ForceActive () 
    {
        // Goes through the same handler as the model's event, passing Model, so a forced change
        // has the same effects as an event-driven one.
        ActivationChanged(Model, true);
    }
    
    public void ForceInactive() 
    { 
        ActivationChanged(Model, false);
    }
    
    protected override void Initialize()
    {
        // body is only used for rope bubbles; SetModel runs Initialize before AddListeners, so it
        // is cached before any event can arrive.
        body = GetComponent<Rigidbody2D>();
    }
    
    protected override void AddListeners()
    {
        Model.OnActivationChanged += ActivationChanged;
    }

    protected override void RemoveListeners()
    {
        Model.OnActivationChanged -= ActivationChanged;
    }
    
    void AddJoints()
    {
        // Joints are fetched again on every change, so joints added after setup are also toggled.
        joints = GetComponents<DistanceJoint2D>();
    }

    private void ActivationChanged(Bubble model, bool newState)
    {
        // Stored first so UpdateLayer and later AddPerformanceManager calls see the new state.
        currentState = newState;

        if (Model.IsRope) {
            AddJoints();
            int length = joints.Length;
            for (int i = 0; i < length; i++) {
                joints[i].enabled = newState;
            }
            
            // A kinematic body still moves with its velocity, so it is zeroed before the switch to
            // keep an inactive rope segment still.
            if (!newState) {
                body.velocity = Vector2.zero;
            }
            
            body.isKinematic = !newState;
        }
        
        // A highlighted bubble keeps its highlight layer here; its active or inactive layer is
        // applied on a later change made while it is off that layer.
        if (gameObject.layer != HIGHLIGHT_LAYER)
        {
            UpdateLayer();
        }
        
        // handle any behaviours that should be toggled
        int count = toggleBehaviours.Count;
        for (int i = 0; i < count; ++i)
        {
            toggleBehaviours[i].enabled = newState;
        }
        
        // handle any objects that should be toggled
        count = toggleObjects.Count;
        for (int i = 0; i < count; ++i)
        {
            toggleObjects[i].SetActive(newState);
        }

        // propagate to any children
        count = childManagers.Count;
        for (int i = 0; i < count; ++i)
        {
            // Children receive the same state after the local toggles are done.
            childManagers[i].ActivationChanged(newState);
        }
    }
}
