using UnityEngine;

/// <summary>
/// Unlike the Model-based bubble events, this is allocated per dispatch and carries the GameObject.
/// </summary>
public class BubbleDestroyedEvent : GameEvent
{
    public BubbleDeathType deathType;

    //While this has a little less organization I believe this data is temporary and if
    //sorted properly will be able to be used later outside bubbles. Being a game event
    //keeps it easy to be used in all different engagements.
    public int score;
    public GameObject bubble;

    public BubbleDestroyedEvent(int bubbleScore, GameObject destroyedBubble, BubbleDeathType bubbleDeathType)
    {
        score = bubbleScore;
        bubble = destroyedBubble;
        deathType = bubbleDeathType;
    }
}
