/*
 * Holds a value that is assigned later and notifies listeners once it is set.
 */
namespace Util
{
	public sealed class Future<T> : Observable
	{
		private T value;

		public Future()
		{
		}

		public bool HasValue { get; private set; }

		public T Value
		{
			get {
				// Reading the value before any assignment throws.
				if (!HasValue) {
					throw new System.Exception("Value has not yet been assigned");
				}
				return this.value;
			}
			set {
				this.value = value;
				// HasValue is set before notifying so that listeners can read Value, and each new
				// assignment notifies again.
				this.HasValue = true;
				this.NotifyListeners();
			}
		}
	}
}
