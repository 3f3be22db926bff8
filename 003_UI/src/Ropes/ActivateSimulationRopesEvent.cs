/*
 * An event that carries no data and is used as a signal.
 */
using Event;

namespace Ropes
{
	public class ActivateSimulationRopesEvent : GameEvent
	{
	}
}
