/*
 * Animates a trail from a spawn point to a power-up. SpawnAtLocation clones this object, points
 * the clone at the power-up transform, and registers it as an input blockade and update receiver.
 * Each OnUpdate places it along the line by towardsTarget, which the animation drives. FillPowerup
 * sends the fill event, unregisters, plays the sound and destroys the object after a delay.
 */
using System.Collections.Generic;
using UnityEngine;
using Registry;

public class PowerUpTrailController : MonoBehaviour, Blockade, UpdateReceiver
{
    [SerializeField]
    [Tooltip("Animate this between 0 and 1, 0 = origin, 1 = At target")]
    private float towardsTarget;
    [SerializeField]
    [Tooltip("The powerup Color we are associated with")]
    private BubbleColor powerupColor;
    [SerializeField]
    [Tooltip("The powerup Transform we are associated with")]
    private TransformUsage powerupTransformUsage;
    [SerializeField]
    private Transform attachedTransform;
    private Transform target;
    private Vector2 startLocation;
    public Sound.PlaySoundClip powerJarFill;

    public BlockadeType BlockadeType
    {
        get
        {
            return BlockadeType.Input;
        }
    }

    public void FillPowerup()
    {
        GlobalState.EventService.Dispatch(new PowerUpFillEvent(powerupColor));
        GlobalState.Blockade.Remove(this);
        GlobalState.UpdateService.Updates.Remove(this);
        powerJarFill.Play();
        Destroy(gameObject, 0.7f);
    }

    

    public void SpawnAtLocation(Vector2 location)
    {
        Service.TransformService transformService = Util.SingletonBehaviour<GlobalState>.Instance.Services.Get<Service.TransformService>();
        Transform powerupTransform = transformService.Get(powerupTransformUsage);
        // The instance this is called on acts as the template; only the clone gets its target and
        // start set, and only the clone is registered.
        GameObject thisObej = Instantiate(gameObject, (Vector3)location, Quaternion.identity);
        PowerUpTrailController controller = thisObej.GetComponent<PowerUpTrailController>();
        controller.target = powerupTransform;
        controller.startLocation = location;
        GlobalState.Blockade.Add(controller);
        GlobalState.UpdateService.Updates.Add(controller);
    }

    public void OnUpdate()
    {
        Vector2 powerupTarget = target.position;
        Vector2 newPosition = Vector2.Lerp(startLocation, powerupTarget, towardsTarget);
        Vector2 dir = powerupTarget - newPosition;
        // Atan2 measures from the x axis, so subtracting 90 turns the object's up axis toward the
        // target; dir (0,1) gives 90 and a rotation of 0. When towardsTarget is 1, dir is zero and
        // Atan2 returns 0, giving -90.
        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        Quaternion newRotation = Quaternion.Euler(0, 0, angle - 90);
        attachedTransform.position = newPosition;
        attachedTransform.rotation = newRotation;
    }

    private void OnValidate()
    {
        // Keeps attachedTransform pointing at this object's own transform whenever the inspector
        // validates it.
        attachedTransform = transform;
    }
}
