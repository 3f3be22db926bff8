using LevelEditor;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Classes responsible for running pre-simulation
/// Used by LevelEditor and LevelEditorWizard
/// </summary>
public class LevelSimulation : MonoBehaviour
{
	[SerializeField]
	private SimulationLevelLoader loader;

	[SerializeField]
	private GameObject bubbles;

	[SerializeField]
	private int runTime;

	[SerializeField]
	private int scale;

	[SerializeField]
	private LevelManipulator manipulator;

	[SerializeField]
	private LevelEditor.LevelEditor editor;

	[SerializeField]
	private Image progressBar;

	private float elapsedTime = 0;

	public void Run(string levelData, Action<string> callback)
	{
		StartCoroutine(Simulate(levelData, callback));
	}

	System.Collections.IEnumerator Simulate(string levelData, Action<string> callback)
	{
		// The level only changes in FixedUpdate so set the time scale as high as we want
		Time.timeScale = scale;

		// But our physics simulation must take place at the normal time interval
		float oldFixedDeltaTime = Time.fixedDeltaTime;
		// scale must be above zero. The fixed step shrinks by the same factor, e.g. scale 10 turns
		// 0.02 into 0.002. Both values are put back after the run.
		Time.fixedDeltaTime /= scale;

		elapsedTime = 0;
		progressBar.fillAmount = 0;
		progressBar.gameObject.SetActive(true);

		// The editor's event service is set aside and a fresh dispatcher is installed while the
		// level loads. The editor's service is restored on both branches before any long wait.
		var editorEventService = GlobalState.EventService;
		GlobalState.Instance.Services.SetInstance<Service.EventService>(new Event.EventDispatcher());

		loader.LoadLevel(levelData);

		// Only levels with at least one rope modifier are simulated. Other levels are cleaned up
		// and return their data unchanged.
		bool hasRope = loader.LevelData.Bubbles.Any(b => b.modifiers.Any(m => m.type == Model.BubbleModifierType.Rope));
		if (hasRope)
		{
			// Run simulation after level loads
			yield return null;

			// These are sent one frame after loading, to the temporary dispatcher, so only the
			// simulated level receives them.
			GlobalState.EventService.Dispatch(new LevelLoadedEvent(0));
			GlobalState.EventService.Dispatch(new Ropes.ActivateSimulationRopesEvent());

			GlobalState.Instance.Services.SetInstance<Service.EventService>(editorEventService);

			// runTime is measured in scaled game time, because deltaTime grows with timeScale.
			while (elapsedTime < runTime)
			{
				elapsedTime += Time.deltaTime;
				progressBar.fillAmount = Mathf.Min(elapsedTime / runTime, 1);
				yield return null;
			}

			// Rope positions must be recorded before the bubbles are destroyed below. The returned
			// JSON replaces the input data.
			loader.RecordRopePositions();
			levelData = loader.GetJSON();
		}
		else
		{
			GlobalState.Instance.Services.SetInstance<Service.EventService>(editorEventService);
		}

		// Lets clean up, so we start with a fresh level again
		foreach (Transform child in bubbles.transform)
		{
			Destroy(child.gameObject);
		}

		// Time is restored before the callback, so the callback runs at normal speed.
		Time.timeScale = 1;
		Time.fixedDeltaTime = oldFixedDeltaTime;

		callback(levelData);

		progressBar.gameObject.SetActive(false);
	}
}
