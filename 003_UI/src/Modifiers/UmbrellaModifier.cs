/*
 * Level modifier registered for the Umbrella type. Its constructor, SetData and handler all have
 * empty bodies.
 */
using Model;
namespace Modifiers
{
	[LevelModifier(LevelModifierType.Umbrella)]
	public sealed class UmbrellaModifier : LevelModifier
	{
		public UmbrellaModifier()
		{
		}

		public void SetData(string data)
		{
		}

		private void OnReadyForNextBubble()
		{
		}
	}
}
