/*
 * Finds the game objects whose colliders lie near the cells of a power-up's area of effect.
 * GetBubblesInScan overlaps one box over the whole area into the shared static scanResults buffer,
 * drops triggers and sorts the rest. It then lazily yields one sequence per scan group, and each
 * group handles its locations band by band, testing only the hits in a y window around the band.
 * Returned hits are nulled in the buffer, so a collider comes back at most once. Because all scans
 * share the buffer, one scan must be fully enumerated before another starts.
 */
using UnityEngine;
using System.Collections.Generic;
using Model.Scan;

namespace Util
{
	public static class CastingUtil {
		public delegate IEnumerable<IEnumerable<GameObject>> ScanFunction();

		private const int DEFAULT_RESULT_SIZE = 256;
		private const int HITTABLE_LAYERS = 33555456;

		private static Collider2D[] scanResults = new Collider2D[DEFAULT_RESULT_SIZE];

		public static RaycastHit2D[] BoundsBoxCast(Bounds bounds, int layers) {
			Vector3 center = bounds.center;
			Vector3 size = bounds.max - bounds.min;
			// A box cast with zero distance returns every collider overlapping the box, so the
			// direction has no effect.
			return Physics2D.BoxCastAll (new Vector2 (center.x, center.y), new Vector2 (size.x, size.y), 0, Vector2.left, 0, layers);
		}

		public static int BoundsBoxCast(Bounds bounds, int layers, ref Collider2D[] target) {
			return BoundsBoxCast (bounds.center, (bounds.max - bounds.min), layers, ref target);
		}

		private static int BoundsBoxCast(Vector2 center, Vector2 size, int layers, ref Collider2D[] target) {
			// A null target is replaced with a one-element array, which limits the overlap to a
			// single result.
			target = target ?? new Collider2D[1];
			int count = Physics2D.OverlapBoxNonAlloc (center, size, 0, target, layers);
			if (count >= scanResults.Length) {
				// double the size of the result set and try again
				// this should only take one or maybe two passes
				scanResults = new Collider2D[scanResults.Length * 2];
				count = BoundsBoxCast (center, size, layers, ref target);
			}
			return count;
		}

		public static IEnumerable<IEnumerable<GameObject>> GetBubblesInScan(Vector3 origin, PowerUpScanDefinition definition) {
			// get the bounds of the scan
			Rect bounds = GetScanBounds(origin, definition);

			// fill the hit target with all of the results
			int count = BoundsBoxCast (bounds.center, bounds.size, HITTABLE_LAYERS, ref scanResults);
			count = FilterTriggers (count);

			// FindHitIndex treats this order as ascending y, so the band windows are only right
			// when the hits are sorted that way.
			System.Array.Sort(scanResults, 0, count, SortingHelper.Collider2DComparer);

			// start processing each scan group, using consecutive hit results
			foreach (var group in definition.ScanGroups)
			{
				// Each group's sequence is lazy, so the search and the nulling of found hits
				// happen only as the caller enumerates it.
				yield return GetObjectsInScanSubset(origin, group.ScanLocations, count);
			}
		}

		/// <summary>
		/// The extremes start at zero, so the origin cell is always covered. Example: offsets
		/// (-1,0) and (2,1), size 1 and origin (0,0) give x from -1.5 to 2.5 and y from -0.5 to
		/// 1.5, a 4 by 2 rect.
		/// </summary>
		static Rect GetScanBounds(Vector3 origin, PowerUpScanDefinition definition) {
			// calculate the scan bounds for this effect area
			float minX = 0;
			float minY = 0;
			float maxX = 0;
			float maxY = 0;

			// get the relative bounds of the scan
			foreach (var location in definition.AreaOfEffect) {
				minX = Mathf.Min (minX, location.x);
				minY = Mathf.Min (minY, location.y);
				maxX = Mathf.Max (maxX, location.x);
				maxY = Mathf.Max (maxY, location.y);
			}

			// adjust the relative bounds to take bubble size into account
			float bubbleSize = GlobalState.Instance.Config.bubbles.size;
			float bubbleRadius = bubbleSize / 2;
			minX = origin.x + (minX * bubbleSize) - bubbleRadius;
			minY = origin.y + (minY * bubbleSize) - bubbleRadius;
			maxX = origin.x + (maxX * bubbleSize) + bubbleRadius;
			maxY = origin.y + (maxY * bubbleSize) + bubbleRadius;
			return new Rect (minX, minY, maxX - minX, maxY - minY);
		}

		/// <summary>
		/// Removes triggers by moving the last live entry into the slot and re-checking that same
		/// slot, so order is not kept. Example: for [T, A, T, B] with count 4, slot 0 gets B and
		/// count drops to 3. A stays, then slot 2 is a trigger and count drops to 2, which ends the
		/// loop with [B, A].
		/// </summary>
		static int FilterTriggers(int count) {
			// remove all trigger colliders from the results
			for (int index = 0; index < count; index++) {
				while (index < count && scanResults[index].isTrigger) {
					count--;
					scanResults[index] = scanResults[count];
				}
			}
			return count;
		}

		/// <summary>
		/// Locations sharing a y value must be contiguous, because each run is handled as one band
		/// and a y that reappears later starts a new band.
		/// </summary>
		static IEnumerable<GameObject> GetObjectsInScanSubset(Vector3 origin, Vector2[] locations, int hitCount) {
			int locationIndex = 0;
			int locationCount = locations.Length;
			while (locationIndex < locationCount) {

				// the y component is a multiple of the row size and is the basis for determining
				// whether bubbles exist in a given scan location
				float yBand = locations [locationIndex].y;

				foreach (var go in ProcessBand(origin, locations, hitCount, yBand, locationIndex)) {
					yield return go;
				}

				// advance to the next band by skipping all locations with the current band
				while (locationIndex < locationCount && Mathf.Approximately(locations[locationIndex].y, yBand)) {
					locationIndex++;
				}
			}
		}

		static IEnumerable<GameObject> ProcessBand (Vector3 origin, Vector2[] locations, int hitCount, 
		                                            float yBand, int locationIndex)
		{
			// variables used in the inner loop - caching these locally for performance
			int locationCount = locations.Length;
			float bubbleDiameter = GlobalState.Instance.Config.bubbles.size;
			float rowSize = MathUtil.GetRowHeight();
			// A hit counts when its centre is within three quarters of a diameter of the cell, and
			// comparing squares avoids a square root. With diameter 1 the limit is 0.75, compared
			// as 0.5625.
			float squareDistance = (bubbleDiameter * 0.75f) * (bubbleDiameter * 0.75f);
			float rowCenter = origin.y + (locations [locationIndex].y * rowSize);

			// find the sub range of hits that might be bubbles in our row band
			int startIndex = FindHitIndex(hitCount, rowCenter - bubbleDiameter);
			// Only hits from the first one at or above the lower edge up to, but not including,
			// the first one at or above the upper edge are tested.
			int endIndex = FindHitIndex(hitCount, rowCenter + bubbleDiameter);

			while (locationIndex < locationCount && Mathf.Approximately(locations[locationIndex].y, yBand)) {

				var scanPosition = new Vector2 (origin.x + (locations [locationIndex].x * bubbleDiameter), rowCenter);

				// scan all hittables to see which might be bubbles in our scan area
				for (int hitIndex = startIndex; hitIndex < endIndex; ++hitIndex) {
					Collider2D result = scanResults[hitIndex];
					if (result != null) {
						Vector2 delta = result.transform.position + (Vector3)result.offset - (Vector3)scanPosition;
						if (delta.sqrMagnitude < squareDistance) {
							// Nulling the entry after yielding stops later locations and groups of
							// the same scan from returning it again.
							yield return result.gameObject;

							// mark it as found so we can ignore it during other passes
							scanResults [hitIndex] = null;
						}
					}
				}
				locationIndex++;
			}
		}

		/// <summary>
		/// Returns the index of the first non-null hit at or above testValue in y, or hitCount when
		/// there is none, which gives an empty window. Nulled entries are skipped, so the search
		/// still works after hits are claimed.
		/// </summary>
		static int FindHitIndex(int hitCount, float testValue) {
			for (int index = 0; index < hitCount; ++index) {
				var hit = scanResults [index];
				if (hit != null) {
					var testPosition = (Vector2)hit.transform.position + hit.offset;
					if (testPosition.y >= testValue) {
						return index;
					}
				}
			}
			return hitCount;
		}
	}
}
