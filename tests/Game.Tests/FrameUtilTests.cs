/*
 * Checks FrameUtil's timing against frames driven by Player: next-frame and end-of-frame actions,
 * a three-frame wait and a half-second delay.
 */
using System.Collections.Generic;
using UnityEngine.StandIn;
using Util;
using Xunit;

namespace Game.Tests
{
    public sealed class FrameUtilTests
    {
        [Fact]
        public void ActionsRunOnTheFramesAsked()
        {
            TestEngine.Start();
            var log = new List<string>();
            FrameUtil.OnNextFrame(() => log.Add("next"));
            FrameUtil.AfterFrames(3, () => log.Add("third"));
            FrameUtil.AtEndOfFrame(() => log.Add("end"));
            FrameUtil.AfterDelay(0.5f, () => log.Add("delay"));
            Assert.Empty(log);

            Player.Frame();
            // One frame runs "next" and "end"; "third" needs two more frames, three counting this
            // one.
            Assert.Equal(new[] { "next", "end" }, log);
            Player.Run(2);
            Assert.Equal(new[] { "next", "end", "third" }, log);
            Assert.True(Player.RunUntil(() => log.Contains("delay"), 100));
            Assert.True(UnityEngine.Time.time >= 0.5f);
        }
    }
}
