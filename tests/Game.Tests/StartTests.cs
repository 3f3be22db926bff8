/*
 * Checks that a game started through TestEngine raises GSInitializedEvent within the run limit and
 * leaves GlobalState with an event service.
 */
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    public sealed class StartTests
    {
        [Fact]
        public void StartingTheGameSendsGSInitializedEvent()
        {
            TestEngine.Start();
            bool initialised = false;
            // The handler is registered before the engine runs, so the event cannot pass unseen.
            GlobalState.EventService.Persistent.AddEventHandler<GSInitializedEvent>(() => initialised = true);
            Assert.True(Player.RunUntil(() => initialised, 600));
            Assert.NotNull(GlobalState.EventService);
        }
    }
}
