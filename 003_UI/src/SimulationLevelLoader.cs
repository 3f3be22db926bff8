/*
 * Loads a level for simulation and keeps a second, untouched parse of the same JSON. Rope bubble
 * positions from the live scene are written back into that copy, and GetJSON serializes it. Rope
 * bubbles are forced active once, when ActivateSimulationRopesEvent first fires after LoadLevel.
 */
using System.Collections.Generic;
using System.Linq;
using Model;
using Ropes;
using UnityEngine;

public class SimulationLevelLoader : LevelLoader
{
	private List<GameObject> bubbles = new List<GameObject>();

	/// <summary>
	/// A separate parse of the input JSON that RecordRopePositions edits and GetJSON serializes, so
	/// scene changes never reach base.LevelData.
	/// </summary>
	private LevelData originalLevel;

	public SimulationLevelLoader()
	{
	}

	public override void LoadLevel(string levelData)
	{
		GlobalState.EventService.AddEventHandler<ActivateSimulationRopesEvent>(ActivateRopes);
		base.LevelData = JsonUtility.FromJson<LevelData>(levelData);
		this.originalLevel = JsonUtility.FromJson<LevelData>(levelData);
		GeneratePuzzleConfigurations();
		// Assigned before CreateLevel runs, so the level is built with the generated
		// configuration.
		Factory.Configuration = CurrentConfiguration;
		CreateLevel();
	}

	public void RecordRopePositions()
	{
		foreach (BubbleData bubble in this.originalLevel.Bubbles)
		{
			BubbleData bubbleData = bubbleMap[bubble.Key];
			BubbleData.ModifierData modifierData = bubble.modifiers?.FirstOrDefault((BubbleData.ModifierData m) => m.type == BubbleModifierType.Rope);
			if (modifierData != null)
			{
				// Offset from the saved position to the live one, e.g. localPosition (3,2,0) minus
				// WorldPosition (1,1,0) stores "2,1".
				Vector3 offset = bubbleData.model.gameObject.transform.localPosition - bubble.WorldPosition;
				modifierData.data = $"{offset.x},{offset.y}";
			}
		}
	}

	public string GetJSON()
	{
		return JsonUtility.ToJson(this.originalLevel);
	}

	public override void CreateLevel()
	{
		base.CreateLevel();
		// Cleared first so objects from a previous CreateLevel are not kept.
		bubbles.Clear();
		bubbles.AddRange(bubbleMap.Values.Select((BubbleData bubble) => bubble.model.gameObject));
	}

	private void ActivateRopes()
	{
		// Unsubscribed first, so one LoadLevel activates ropes only once.
		GlobalState.EventService.RemoveEventHandler<ActivateSimulationRopesEvent>(ActivateRopes);
		foreach (GameObject bubble in bubbles)
		{
			Bubble model = bubble.GetComponent<BubbleModelBehaviour>().Model;
			BubblePerformanceManager performanceManager = bubble.GetComponent<BubblePerformanceManager>();
			if (performanceManager != null && model.IsRope)
			{
				performanceManager.ForceActive();
			}
		}
	}
}
