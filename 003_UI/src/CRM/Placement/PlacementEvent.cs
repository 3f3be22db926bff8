/*
 * Wraps a placement name in a game event and sends it through the shared global event service.
 */
namespace CRM.Placement
{
	public sealed class PlacementEvent: GameEvent
	{
		public string name;

		public PlacementEvent( string name )
		{
			this.name = name;
		}

		public static void Dispatch( BasicPlacementType type )
		{
			// The basic type becomes the event's name via PlacementType.FromBasicType.
			GlobalState.EventService.Dispatch( new PlacementEvent
			(
				PlacementType.FromBasicType(type)
			) );
		}

	}
}
