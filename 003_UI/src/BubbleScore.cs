using UnityEngine;
using Event;

public class BubbleScore : BubbleModelBehaviour
{
    public int Score {get; private set;}
    
    public void Start()
    {
        GlobalState.EventService.AddEventHandler<BubbleScoreEvent>(OnBubbleScore);
    }

    public override void OnDestroy()
    {
        // The base call keeps the model listeners removed.
        base.OnDestroy();
        GlobalState.EventService.RemoveEventHandler<BubbleScoreEvent>(OnBubbleScore);
    }
    
    private void OnBubbleScore(BubbleScoreEvent gameEvent)
    {
        // Score events are global, and only those for this bubble's model are added up.
        if(gameEvent.bubble == Model)
        {
            Score += gameEvent.score;
        }
    }
}
