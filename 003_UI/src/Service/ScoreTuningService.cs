/*
 * Loads score-tuning data from a JSON text asset once, when the service is built, and exposes it
 * in two ways. The constructor turns the "consts" rows into typed point, size, multiplier and
 * star-tuning properties. The "scoreStarTuning" rows are kept raw and are read on each
 * GetTuningForLevel call, which builds a per-level ScoreStarTuning from them.
 */
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using Service;
using UnityEngine;

using Util;

namespace Service {
	/// <summary>
	/// 	The ScoringTuning Service implementation.
	/// </summary>
	public class ScoreTuningService : SharedService 
	{
		#region Methods

		public const string PATH = "ScoringCMS";
		
		public ScoreTuningService() {
			// The asset must deserialize to a map holding both "scoreStarTuning" and "consts"
			// lists; if either key is missing, the indexer throws KeyNotFoundException and
			// construction fails.
			Dictionary<string, List<Dictionary<string, string>>> jsonDict = LoadJsonFromAsset<Dictionary<string, List<Dictionary<string, string>>>>(PATH);
			scoreStarTuning = jsonDict ["scoreStarTuning"];
			consts = jsonDict ["consts"];

			foreach (Dictionary<string, string> value in consts)
			{
				// Every const row needs an "id" key or the indexer throws. Ids not listed below
				// are skipped. A property with no row keeps its default of 0. If an id appears
				// twice, the later row wins, because each match simply reassigns the property.
				switch (value ["id"])
				{
				case "const_ptsClear":
					// The integer constants must be whole-number text: a value such as "1.5" makes
					// int.Parse throw FormatException and aborts construction.
					ptsClear = int.Parse (value ["value"]);
					break;
				case "const_ptsCull":
					ptsCull = int.Parse (value ["value"]);
					break;
				case "const_ptsPowerup":
					ptsPowerup = int.Parse (value ["value"]);
					break;
				case "const_ptsGoal":
					ptsGoal = int.Parse (value ["value"]);
					break;
				case "const_ptsMove":
					ptsMove = int.Parse (value ["value"]);
					break;
				case "const_ptsCullPostWin":
					ptsCullPostWin = int.Parse (value ["value"]);
					break;
				case "const_sizeClearSmall":
					sizeClearSmall = int.Parse (value ["value"]);
					break;
				case "const_sizeClearLarge":
					sizeClearLarge = int.Parse (value ["value"]);
					break;
				case "const_sizeCullSmall":
					sizeCullSmall = int.Parse (value ["value"]);
					break;
				case "const_sizeCullLarge":
					sizeCullLarge = int.Parse (value ["value"]);
					break;
				case "const_multiplierClearSmall":
					// float.Parse reads the value using the invariant culture's number format.
					multiplierClearSmall = float.Parse (value ["value"], CultureInfo.InvariantCulture);
					break;
				case "const_multiplierClearLarge":
					multiplierClearLarge = float.Parse (value ["value"], CultureInfo.InvariantCulture);
					break;
				case "const_multiplierCullSmall":
					multiplierCullSmall = float.Parse (value ["value"], CultureInfo.InvariantCulture);
					break;
				case "const_multiplierCullLarge":
					multiplierCullLarge = float.Parse (value ["value"], CultureInfo.InvariantCulture);
					break;
				case "const_multiplierPowerClear":
					multiplierPowerClear = float.Parse (value ["value"], CultureInfo.InvariantCulture);
					break;
				case "const_multiplierPowerCull":
					multiplierPowerCull = float.Parse (value ["value"], CultureInfo.InvariantCulture);
					break;
				case "const_tune2StarEasy":
					tune2StarEasy = float.Parse (value ["value"], CultureInfo.InvariantCulture);
					break;
				case "const_tune2StarMedium":
					tune2StarMedium = float.Parse (value ["value"], CultureInfo.InvariantCulture);
					break;
				case "const_tune2StarHard":
					tune2StarHard = float.Parse (value ["value"], CultureInfo.InvariantCulture);
					break;
				case "const_tune3StarEasy":
					tune3StarEasy = float.Parse (value ["value"], CultureInfo.InvariantCulture);
					break;
				case "const_tune3StarMedium":
					tune3StarMedium = float.Parse (value ["value"], CultureInfo.InvariantCulture);
					break;
				case "const_tune3StarHard":
					tune3StarHard = float.Parse (value ["value"], CultureInfo.InvariantCulture);
					break;
				}

			}
		}

		/// <summary>
		/// Does a linear scan and returns the first row whose "id" equals levelID, so duplicate ids
		/// after the first are never reached. Every row checked before a match must have an "id"
		/// key, or the indexer throws.
		/// </summary>
		public ScoreStarTuning GetTuningForLevel(string levelID) {
			foreach (Dictionary<string, string> tuning in scoreStarTuning) {
				if (tuning ["id"] == levelID) {
					// A new object is built on each call, so a caller may change the result
					// without affecting later lookups.
					ScoreStarTuning result = new ScoreStarTuning ();
					// Each column is optional. For example, the row
					// {"id":"level_5","min1star":"1000"} yields min1star 1000, every other int 0
					// and stardifficulty null.
					if (tuning.ContainsKey("stardifficulty"))
						result.stardifficulty = tuning ["stardifficulty"];
					if (tuning.ContainsKey("min1star"))
						result.min1star = int.Parse(tuning ["min1star"]);
					if (tuning.ContainsKey("perfect3star"))
						result.perfect3star = int.Parse(tuning ["perfect3star"]);
					if (tuning.ContainsKey("tuned2star"))
						result.tuned2star = int.Parse(tuning ["tuned2star"]);
					if (tuning.ContainsKey("tuned3star"))
						result.tuned3star = int.Parse(tuning ["tuned3star"]);
					if (tuning.ContainsKey("override2star"))
						result.override2star = int.Parse(tuning ["override2star"]);
					if (tuning.ContainsKey("override3star"))
						result.override3star = int.Parse(tuning ["override3star"]);
					return result;
				}
			}
			// Callers get null, not an exception, when no row matches the level id.
			return null;
		}

		#endregion

		#region Service Properties & Methods

		/// <summary>
		/// These properties are assigned only inside the constructor's switch, so they are fixed
		/// once construction ends.
		/// </summary>
		public int ptsClear{ get; private set; }
		public int ptsCull{ get; private set; }
		public int ptsPowerup{ get; private set; }
		public int ptsGoal{ get; private set; }
		public int ptsMove{ get; private set; }
		public int ptsCullPostWin{ get; private set; }
		public int sizeClearSmall{ get; private set; }
		public int sizeClearLarge{ get; private set; }
		public int sizeCullSmall{ get; private set; }
		public int sizeCullLarge{ get; private set; }
		public float multiplierClearSmall{ get; private set; }
		public float multiplierClearLarge{ get; private set; }
		public float multiplierCullSmall{ get; private set; }
		public float multiplierCullLarge{ get; private set; }
		public float multiplierPowerClear{ get; private set; }
		public float multiplierPowerCull{ get; private set; }
		public float tune2StarEasy{ get; private set; }
		public float tune2StarMedium{ get; private set; }
		public float tune2StarHard{ get; private set; }
		public float tune3StarEasy{ get; private set; }
		public float tune3StarMedium{ get; private set; }
		public float tune3StarHard{ get; private set; }
		/// <summary>
		/// Each row is a flat string-to-string map. All values stay text until they are parsed.
		/// </summary>
		private List<Dictionary<string, string>> scoreStarTuning;
		private List<Dictionary<string, string>> consts;

		/// <summary>
		/// Loads the text asset at the given path through the global asset service and hands its
		/// whole text to Json.NET to deserialize as T.
		/// </summary>
		private T LoadJsonFromAsset<T>(string path) {
			TextAsset json = GlobalState.AssetService.LoadAsset<TextAsset> (path);
			return JsonConvert.DeserializeObject<T>(json.text);
		}

		#endregion

	}

	/// <summary>
	/// A plain holder for one level's star thresholds. A field whose column was absent keeps its
	/// default: 0 for ints and null for stardifficulty.
	/// </summary>
	public class ScoreStarTuning {
		public string stardifficulty;
		public int min1star;
		public int perfect3star;
		public int tuned3star;
		public int override3star;
		public int tuned2star;
		public int override2star;
	}

}
