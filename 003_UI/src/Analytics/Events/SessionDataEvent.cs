/*
 * Dispatched by SessionDataSource once GS.Api.ClientId becomes non-null; carries no data.
 */
namespace Analytics.Events
{
	public sealed class SessionDataEvent : GameEvent
	{
	}
}
