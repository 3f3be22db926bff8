/*
 * Plays a bubble's "bubble_clear" animation and flies it off over a given duration. Horizontal
 * speed follows the acceleration curve scaled by maxSpeed, and height follows yTranslation as an
 * offset from the starting position. Freeze and StartFlyOff use the SkeletonGraphic fetched in
 * Start.
 */
using System.Collections;
using Spine.Unity;
using UnityEngine;
using Util;

public class LockedWorldBubble : MonoBehaviour
{
    [SerializeField] private float maxSpeed;
    private SkeletonGraphic skeleton;

    [SerializeField]
    private AnimationCurve acceleration =
        AnimationCurve.Linear(0, 0, 1, 1);
    [SerializeField]
    private AnimationCurve yTranslation =
        AnimationCurve.Linear(0, 0, 1, 1);

    public void Start()
    {
        this.skeleton = GetComponent<SkeletonGraphic>();
    }

    public void StartFlyOff(float duration)
    {
        this.StartCoroutine(this.FlyOff(duration));
    }

    public void Freeze(bool state)
    {
        this.skeleton.freeze = state;
    }

    private IEnumerator FlyOff(float flyOffDuration)
    {

        this.skeleton.AnimationState.SetAnimation(0, "bubble_clear", false);
        float time = 0;
        Vector3 startPos = this.transform.position;

        // Progress 0..1 is scaled by each curve's EndTime, so the whole curve is used. For
        // example, 1 s into a 2 s fly-off, a curve ending at 3 is sampled at 1.5.
        float accelMaxTime = this.acceleration.EndTime();
        float yTransMaxTime = this.yTranslation.EndTime();

        while (time < flyOffDuration)
        {
            float perc = time / flyOffDuration;
            float speed = this.acceleration.Evaluate(perc * accelMaxTime) * this.maxSpeed;
            // X accumulates speed per frame, while Y is recomputed from startPos. The loop ends
            // without snapping to the curves' final values.
            float newX = this.transform.position.x + (speed * Time.deltaTime);
            float newY = startPos.y + this.yTranslation.Evaluate(perc * yTransMaxTime);
            this.transform.position = new Vector3(newX, newY, this.transform.position.z);
            time += Time.deltaTime;
            yield return null;
        }
    }
}
