/*
 * Base for components that place bubbles, building each GameObject from BubbleData through the
 * factory fetched in Awake.
 */
using UnityEngine;
using Model;

public abstract class BubblePlacer : MonoBehaviour
{
    private BubbleFactory bubbleFactory;
    
    public abstract GameObject PlaceBubble(BubbleData data);
    
    private void Awake()
    {
        bubbleFactory = BubbleFactory.GetFactory();
    }
    
    protected GameObject CreateBubble(BubbleData data)
    {
        return bubbleFactory.Create(data);
    }
}
