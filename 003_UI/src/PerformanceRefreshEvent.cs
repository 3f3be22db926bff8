/*
 * A GameEvent subtype that carries no data; its type alone identifies it.
 */
using UnityEngine;

public class PerformanceRefreshEvent : GameEvent 
{

}
