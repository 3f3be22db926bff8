/*
 * An operation starts only when its prerequisite count is zero, and completing it lowers the count
 * of every follow-up added to it, letting those start.
 */
using System.Collections.Generic;

namespace Asset.Operation
{
	/// Abstract base class for easy extention of asset operations.
	public abstract class BaseAssetOperation : AssetOperation, IAssetOperationContainer
	{
		protected abstract void BeginOperation();

		protected abstract bool UpdateOperation();

		protected abstract void CompleteOperation();

		public int PrerequisiteCount { get; set; }

		public IEnumerable<AssetOperation> Next
		{
			get { return next; }
		} // Next

		private List<AssetOperation> next;

		private bool started;

		public void Add( AssetOperation operation )
		{
			next = next ?? new List<AssetOperation>();

			if( !next.Contains( operation ) )
			{
				next.Add( operation );
				// Each distinct follow-up gains one prerequisite; adding the same one twice
				// changes nothing.
				operation.PrerequisiteCount++;
			}
		} // Add

		public void Start()
		{
			if( !started && PrerequisiteCount == 0 )
			{
				started = true;
				BeginOperation();
			}
		} // Start

		public bool Update()
		{
			bool done = true;

			// True means keep the operation queued: a started one reports its own progress, and an
			// unstarted one retries Start and stays queued until its prerequisites clear.
			if( started )
			{
				done = UpdateOperation();
			}
			else
			{
				Start();
			}

			return done;
		} // Update

		public void Complete()
		{
			CompleteOperation();

			if( next != null )
			{
				foreach( AssetOperation operation in next )
				{
					operation.PrerequisiteCount--;
				}
			}
		} // Complete
	} // BaseAssetOperation
} // Asset.Operation
