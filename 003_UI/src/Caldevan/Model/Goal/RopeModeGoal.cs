/*
 * Rescue-target goal of the RopeMode type that treats Scout bubbles as its targets and supplies
 * its own objective slideout name.
 */
using System;
using Goal;
using Model;

namespace Caldevan.Model.Goal
{
	public sealed class RopeModeGoal : RescueTargetGoal
	{
		public RopeModeGoal() { }

		public override GoalType Type
		{
			get
			{
				return GoalType.RopeMode;
			}
		}

		protected override string SlideoutPath
		{
			get
			{
				return "ObjectiveSlideoutRope";
			}
		}

		protected override bool HasTarget(BubbleData bubble)
		{
			return bubble.Type == BubbleType.Scout;
		}
	}
}
