namespace Caldevan.Characters {
	using UnityEngine;
	using System.Collections.Generic;
	using Util;
	using static GameConfig;

	public class LandingTargetHandler : MonoBehaviour {

		readonly List<WoodstockEventHandler> targets = new List<WoodstockEventHandler>();

		/// <summary>
		/// Listens from Awake, so the targets the level builds as it starts are heard.
		/// </summary>
		protected void Awake () {
			GlobalState.EventService.AddEventHandler<RegisterRescueTargetEvent>(OnRegisterRescueTarget);
		}

		void OnRegisterRescueTarget(RegisterRescueTargetEvent gameEvent) {
			targets.Add(gameEvent.target);

			// All targets trigger this; the level loaded handler must only be registered once per level.
			if(targets.Count == 1) {
				GlobalState.EventService.AddEventHandler<LevelLoadedEvent>(OnLevelLoaded);
			}
		}

		void OnLevelLoaded() {
			// Removed first so the placement runs once per level.
			GlobalState.EventService.RemoveEventHandler<LevelLoadedEvent>(OnLevelLoaded);

			WoodstockConfig cfg = SingletonBehaviour<GlobalState>.Instance.Config.woodstock;

			// Pick random locations around this gameobject.
			Vector3 center = transform.localPosition;
			List<Vector3> possibleLocations = new List<Vector3>();
			int numTargets = targets.Count;
			float A = cfg.majorLandingRadius;
			float B = cfg.minorLandingRadius;
			// Spreads the targets over a half arc from 0 to pi. For 3 targets the step is pi/2,
			// giving 0, pi/2 and pi. Max keeps one target from dividing by zero.
			float angle = Mathf.PI / Mathf.Max(1, numTargets - 1);
			// Each angle is jittered by up to landingSpread times the step on either side.
			float randomAngle = angle * cfg.landingSpread;
			//Draw potential landing positions in an arc evenly
			for (int i = 0; i < numTargets; i++)
			{
				float theta = i * angle + Random.Range(-randomAngle, randomAngle);
				// Points lie on an ellipse with A as the horizontal radius and B as the vertical
				// one. z also shifts by sin(theta), up to 1 at the top of the arc.
				Vector3 pos = new Vector3(center.x + A * Mathf.Cos(theta), center.y + B * Mathf.Sin(theta), center.z + Mathf.Sin(theta));
				possibleLocations.Add(pos);
			}
			//Assign positions to targets randomly.
			for (int i = numTargets -1; i >=0 ; i--)
			{
				numTargets--;
				int pick = Random.Range(0, possibleLocations.Count);
				targets[i].LandingSpot = possibleLocations[pick];
				// Each picked spot is removed, so no two targets get the same one.
				possibleLocations.RemoveAt(pick);
			}
		}
	}
}
