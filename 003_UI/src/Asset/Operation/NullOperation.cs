/*
 * Finishes on its first update and then invokes its action; since it waits for prerequisites, the
 * action runs only after every operation it was added to has completed.
 */
using System;

namespace Asset.Operation
{
	/// Simple operation that does nothing except invoke an action.
	public sealed class NullOperation : BaseAssetOperation
	{
		private Action callback;

		public NullOperation( Action callback )
		{
			this.callback = callback;
		} // NullOperation

		protected override void BeginOperation() { }

		protected override bool UpdateOperation()
		{
			return false;
		} // UpdateOperation

		protected override void CompleteOperation()
		{
			Util.ActionUtil.Invoke( callback );
		} // CompleteOperation
	} // NullOperation
} // Asset.Operation
