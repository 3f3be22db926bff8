/*
 * Turns a JSON asset into the power-up's area-of-effect offsets, sorted with the shared Vector2
 * comparer and cached after the first read. The scan groups set up in the editor are exposed
 * unchanged beside it.
 */
using System;
using UnityEngine;
using Model.Scan;
using Newtonsoft.Json;

namespace Model.Scan
{
	/// <summary>
	/// Creates the location definition for the power-up.
	/// </summary>
	[Serializable]
	[CreateAssetMenu(fileName = "PowerUpScanDefinition", menuName = "GS/PowerUpScanDefinition")]
	public sealed class PowerUpScanDefinition : ScriptableObject
	{
		[SerializeField]
		TextAsset scanShapeJSON;

		[SerializeField]
		ScanGroup[] scanGroups;

		private Vector2[] areaOfEffect;

		private string prevScanShapeJSONName = string.Empty;
		private int prevScanGroupsLength = 0;

		public Vector2[] AreaOfEffect
		{
			get
			{
				// An empty array counts as unparsed, so a shape that parses to no points is read
				// and sorted again on every access.
				if (areaOfEffect == null || areaOfEffect.Length == 0)
				{
					areaOfEffect = JsonConvert.DeserializeObject<Vector2[]>(scanShapeJSON.text);
					Array.Sort(areaOfEffect, Util.SortingHelper.Vector2Comparer);
				}
				return areaOfEffect;
			}
		}

		public ScanGroup[] ScanGroups
		{
			get
			{
				return scanGroups;
			}
		}
	}
}
