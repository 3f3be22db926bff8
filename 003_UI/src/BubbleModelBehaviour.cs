using UnityEngine;

/// <summary>
/// Adds a reference to its Bubble model, to be used both by the model and it's component's classes.
/// </summary>
public abstract class BubbleModelBehaviour : MonoBehaviour
{
    /// <summary>
    /// Gets the model this component is attached to.
    /// </summary>
    /// <value>
    /// The model.
    /// </value>
    public Bubble Model { get; private set; }
    
    /// <summary>
    /// Sets the model.
    /// </summary>
    /// <param name="model">Model.</param>
    public void SetModel(Bubble model)
    {
        // Model is assigned before Initialize and AddListeners run, so overrides of both can rely
        // on it.
        Model = model;
        Initialize();
        AddListeners();
    }

    /// <summary>
    /// Unity Event OnDestroy
    /// </summary>
    public virtual void OnDestroy()
    {
        // Listeners are only added by SetModel, so a component that never received a model has
        // nothing to remove.
        if(Model != null)
        {
            RemoveListeners();
        }
    }

    /// <summary>
    /// Initialize this instance.
    /// </summary>
    protected virtual void Initialize() {}

    /// <summary>
    /// Adds the listeners.
    /// </summary>
    protected virtual void AddListeners() {}

    /// <summary>
    /// Removes the listeners.
    /// </summary>
    protected virtual void RemoveListeners() {}

}
