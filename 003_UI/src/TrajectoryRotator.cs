/*
 * Turns the object and its particles' start rotation to face the direction it moved since its last
 * move. It updates through the global update service while enabled.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class TrajectoryRotator : MonoBehaviour, UpdateReceiver
{
    [SerializeField] private float offset;
    [SerializeField] private bool invert;

    private Transform myTransform;
    private Vector3 lastPosition;
    private ParticleSystem system;

    public void Awake()
    {
        myTransform = transform;
        system = GetComponent<ParticleSystem>();
    }

    public void OnEnable()
    {
        if (myTransform != null)
        {
            GlobalState.UpdateService.Updates.Add(this);
            lastPosition = myTransform.position;
        }
    }

    public void OnDisable()
    {
        // OnDestroy also runs this, so the service never keeps a destroyed receiver.
        GlobalState.UpdateService.Updates.Remove(this);
    }

    public void OnDestroy()
    {
        OnDisable();
    }

    public void OnUpdate()
    {
        Vector3 target = myTransform.position;
        Vector3 diff = target - lastPosition;

        // Frames without movement are skipped, so the last heading and the last position stay as
        // they were.
        if (diff.sqrMagnitude > Mathf.Epsilon)
        {
            // A move of (1,1) gives 45 degrees. With an offset of 90 that becomes 135, or -135
            // when inverted.
            float rotZ = (Mathf.Rad2Deg * Mathf.Atan2(diff.y, diff.x) + offset) * (invert ? -1 : 1);

            // Set the rotation for the transform
            myTransform.rotation = Quaternion.AngleAxis(rotZ, Vector3.forward);

            // Set the rotation for the line renderer positions
            system.startRotation = rotZ * Mathf.Deg2Rad;

            lastPosition = target;
        }
    }
}
