using UnityEngine;

/// <summary>
/// Joins a bubble's view to its model: a trigger around the bubble notes the bubbles it touches
/// without being joined to them, and Attach joins another bubble to it.
/// </summary>
public class BubbleAttachments : BubbleModelBehaviour
{
    private CircleCollider2D touchTrigger;

    protected virtual CircleCollider2D TouchTrigger
    {
        get { return this.touchTrigger; }
        set { this.touchTrigger = value; }
    }

    /// <summary>
    /// Joins the bubble of the given view to this one.
    /// </summary>
    public void Attach(GameObject bubble)
    {
        BubbleModelBehaviour other = bubble.GetComponent<BubbleModelBehaviour>();
        if (other != null && other.Model != null && other.Model != Model)
        {
            Model.Connect(other.Model);
        }
    }

    protected override void Initialize()
    {
        GameConfig config = GlobalState.Instance.Config;
        this.SetupTriggerCollider(config.bubbles.size * 0.6f);
    }

    protected virtual void SetupTriggerCollider(float triggerRadius)
    {
        if (this.TouchTrigger == null)
        {
            this.TouchTrigger = this.gameObject.AddComponent<CircleCollider2D>();
            this.TouchTrigger.isTrigger = true;
        }
        this.TouchTrigger.radius = triggerRadius;
    }

    protected virtual void OnTriggerEnter2D(Collider2D otherCollider)
    {
        Bubble other = GetModel(otherCollider);
        if (other != null && Model != null && !Model.ContainsNeighbor(other, true))
        {
            Model.touching.Add(other);
        }
    }

    protected virtual void OnTriggerExit2D(Collider2D otherCollider)
    {
        Bubble other = GetModel(otherCollider);
        if (other != null && Model != null)
        {
            Model.touching.Remove(other);
        }
    }

    private Bubble GetModel(Collider2D otherCollider)
    {
        BubbleModelBehaviour behaviour = otherCollider.GetComponent<BubbleModelBehaviour>();
        return behaviour == null || behaviour.Model == Model ? null : behaviour.Model;
    }
}
