/*
 * Describes a serializable queue as an ordered list of buckets plus a separate reserve bucket and
 * extras bucket; each bucket carries a counts array, a length and a mandatory flag. A new instance
 * starts cleared. The copying constructor goes through CopyFrom, which rebuilds every bucket with
 * its own cloned counts array, so the copy shares no bucket or array with its source.
 */
using System.Collections.Generic;

namespace Caldevan.Model
{
	[System.Serializable]
	public sealed class BubbleQueueDefinition : Observable
	{
		[System.Serializable]
		public sealed class Bucket
		{
			public Bucket(params int[] values)
			{
				counts = values;
			}
			public Bucket() : this(new int[] {0, 0, 0, 0, 0, 0}) {}

			public bool mandatory;

			public int[] counts;

			public int length = 1;
		}

		public BubbleQueueDefinition()
		{
			Clear();
		}

		public BubbleQueueDefinition(BubbleQueueDefinition queueToCopy)
		{
			CopyFrom(queueToCopy);
		}

		public void CopyFrom(BubbleQueueDefinition queue)
		{
			buckets = new List<Bucket>();
			foreach (Bucket bucket in queue.buckets)
			{
				Bucket copy = new Bucket((int[])bucket.counts.Clone());
				copy.length = bucket.length;
				copy.mandatory = bucket.mandatory;
				buckets.Add(copy);
			}
			reserve = new Bucket((int[])queue.reserve.counts.Clone());
			reserve.length = queue.reserve.length;
			reserve.mandatory = queue.reserve.mandatory;
			extras = new Bucket((int[])queue.extras.counts.Clone());
			extras.length = queue.extras.length;
			extras.mandatory = queue.extras.mandatory;
		}

		public void Clear()
		{
			buckets.Clear();
			// Reserve starts with a count of one in each of six slots, while extras starts with
			// six zeros.
			reserve = new Bucket(1, 1, 1, 1, 1, 1);
			extras = new Bucket();
		}

		public Bucket reserve;

		public Bucket extras;

		public List<Bucket> buckets = new List<Bucket>();
	}
}
