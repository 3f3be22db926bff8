/*
 * Declares a MonoBehaviour component with no fields or methods.
 */
using gs;
using UnityEngine;
using Analytics.Events;
using gs.judi;

public class AssetLoadTracker : MonoBehaviour
{
}
