/*
 * Checks the event dispatcher's handler bookkeeping and the global event service built on it. The
 * first two tests use a fresh dispatcher; the last two start the engine and use
 * GlobalState.EventService. Between them they cover plain and typed handlers, duplicate
 * registration, removal during a dispatch, handlers kept across a scene load, and a pooled event
 * instance reused between dispatches.
 */
using System.Collections.Generic;
using Event;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public sealed class EventDispatcherTests
    {
        private sealed class PingEvent : GameEvent
        {
        }

        [Fact]
        public void BothHandlerFormsRunOnceAndStopAfterRemoval()
        {
            var events = new EventDispatcher();
            int plain = 0;
            int typed = 0;
            System.Action onPlain = () => plain++;
            System.Action<PingEvent> onTyped = e => typed++;
            events.AddEventHandler<PingEvent>(onPlain);
            // Adding the same parameterless delegate a second time does not double it: plain ends
            // at 1 after one PingEvent.
            events.AddEventHandler<PingEvent>(onPlain);
            events.AddEventHandler(onTyped);
            events.Dispatch(new PingEvent());
            // An event of another type reaches neither PingEvent handler, so the counts stay at 1.
            events.Dispatch(new GSInitializedEvent());
            events.RemoveEventHandler<PingEvent>(onPlain);
            events.RemoveEventHandler(onTyped);
            events.Dispatch(new PingEvent());
            Assert.Equal(1, plain);
            Assert.Equal(1, typed);
        }

        [Fact]
        public void HandlerRemovedDuringDispatchIsNotCalled()
        {
            var events = new EventDispatcher();
            var calls = new List<string>();
            System.Action second = () => calls.Add("second");
            // The first handler removes the second while the dispatch is running; only "first" is
            // logged, so the removal takes effect within that same dispatch.
            events.AddEventHandler<PingEvent>(() => { calls.Add("first"); events.RemoveEventHandler<PingEvent>(second); });
            events.AddEventHandler<PingEvent>(second);
            events.Dispatch(new PingEvent());
            Assert.Equal(new[] { "first" }, calls);
        }

        [Fact]
        public void PersistentHandlersSurviveASceneLoadAndTransientOnesDoNot()
        {
            TestEngine.Start();
            var events = GlobalState.EventService;
            int persistent = 0;
            int transient = 0;
            System.Action onPersistent = () => persistent++;
            events.Persistent.AddEventHandler<PingEvent>(onPersistent);
            events.AddEventHandler<PingEvent>(() => transient++);
            SceneManager.LoadScene("Scenes/Map");
            // The scene load completes on the next frame, and the handlers added without
            // Persistent are dropped then.
            UnityEngine.StandIn.Player.Frame();
            events.Dispatch(new PingEvent());
            Assert.Equal(1, persistent);
            Assert.Equal(0, transient);

            // Persistent handlers are removed through the service itself.
            events.RemoveEventHandler<PingEvent>(onPersistent);
            events.Dispatch(new PingEvent());
            Assert.Equal(1, persistent);
        }

        [Fact]
        public void PooledEventsAreReusedAndRefilled()
        {
            TestEngine.Start();
            var seen = new List<ApplicationPausedEvent>();
            var paused = new List<bool>();
            GlobalState.EventService.AddEventHandler<ApplicationPausedEvent>(e => { seen.Add(e); paused.Add(e.paused); });
            ApplicationPausedEvent.Dispatch(true);
            ApplicationPausedEvent.Dispatch(false);
            Assert.Equal(new[] { true, false }, paused);
            // Both dispatches deliver the same object with paused overwritten, so a handler must
            // read its fields during the call rather than keep the event.
            Assert.Same(seen[0], seen[1]);
        }
    }
}
