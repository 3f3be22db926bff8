/*
 * A MonoBehaviour declared as a PerformanceService, with no members of its own.
 */
using UnityEngine;

using Service;
using Util;

public class PerformanceUtil : MonoBehaviour, PerformanceService
{
}
