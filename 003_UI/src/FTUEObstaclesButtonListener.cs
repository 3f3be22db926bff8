/*
 * Starts the outro animation on this object's Animator and, on tablets only, also sets its
 * landscape flag from the current screen shape.
 */
using UnityEngine;
using DeviceOrientation;

public class FTUEObstaclesButtonListener : MonoBehaviour
{
    public void PlayOutro()
    {
        Animator animator = GetComponent<Animator>();
        animator.SetTrigger("ToOutro");

        if (DeviceRotationListener.runningOnTablet)
        {
            animator.SetBool("landscape", Screen.width > Screen.height);
        }
    }
}
