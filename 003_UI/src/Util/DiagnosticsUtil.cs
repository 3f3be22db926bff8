/*
 * Captures the current call stack as text, with the option to remove its indentation.
 */
using System.Diagnostics;

namespace Util {
	public static class DiagnosticsUtil {
		/// <param name="depth">Number of frames to skip.</param>
		/// <param name="stripLeadingSpaces">Set this to true to remove the leading spaces from each line.</param>
		public static string StackTrace(int depth = 1, bool stripLeadingSpaces = false) {
			string stackTrace = new StackTrace (depth).ToString ();
			if (stripLeadingSpaces) {
				// Every run of four spaces is removed, not only the runs at line starts.
				stackTrace = stackTrace.Replace ("    ", "");
			}
			return stackTrace;
		}
	}
}
