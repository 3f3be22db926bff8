/*
 * iOS identifier source that always returns null.
 */
namespace gs.judi.api {
	using UnityEngine;

	public class JudiiOS : IJudi {
		public string GetID () {
			return null;
		}
	}
}
