/*
 * Abstract base holding the social reference string, set once at construction.
 */
namespace Analytics.Events
{
	public abstract class SocialEvent : GameEvent
	{
		public readonly string socialRef;
		
		protected SocialEvent(string socialRef)
		{
			this.socialRef = socialRef;
		}
	}
}
