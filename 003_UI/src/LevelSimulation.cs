/*
 * Runs a level at accelerated time so its ropes can settle, then returns the level data with the
 * recorded rope positions. Run starts a coroutine that scales both the time scale and the fixed
 * step, and loads the level under a separate event dispatcher. Only when some bubble has a rope
 * modifier does it simulate for runTime game seconds while filling a progress bar. It then
 * destroys the loaded bubbles, restores the time settings and passes the data to the callback.
 */
using System.Collections;
using System.Linq;
using LevelEditor;
using UnityEngine;
using UnityEngine.UI;
using Service;
using Event;
using Model;

public class LevelSimulation : MonoBehaviour
{
    [SerializeField] private SimulationLevelLoader loader;
    [SerializeField] private GameObject bubbles;
    [SerializeField] private int runTime;
    [SerializeField] private int scale;
    [SerializeField] private LevelManipulator manipulator;
    [SerializeField] private LevelEditor.LevelEditor editor;
    [SerializeField] private Image progressBar;

    private float elapsedTime;

    public void Run(string levelData, System.Action<string> callback)
    {
        StartCoroutine(Simulate(levelData, callback));
    }

    private IEnumerator Simulate(string levelData, System.Action<string> callback)
    {
        Time.timeScale = scale;
        var oldFixedDeltaTime = Time.fixedDeltaTime;
        // The fixed step is divided by the same factor as the time scale, e.g. scale 4 turns 0.02
        // into 0.005; the old value is restored before the callback.
        Time.fixedDeltaTime /= scale;

        elapsedTime = 0f;
        progressBar.fillAmount = 0f;
        progressBar.gameObject.SetActive(true);
        var editorEventService = GlobalState.EventService;
        // The level loads under a fresh dispatcher, so its events go to a service apart from the
        // editor's; the editor service is put back on both branches.
        GlobalState.Instance.Services.SetInstance<EventService>(new EventDispatcher());
        loader.LoadLevel(levelData);
        var hasRope = loader.LevelData.Bubbles
            .Any(b => b.modifiers != null && b.modifiers.Any(m => m.type == BubbleModifierType.Rope));
        if (hasRope)
        {
            // One frame passes after loading before the loaded and rope activation events are
            // dispatched, and these still go to the fresh dispatcher.
            yield return null;
            GlobalState.EventService.Dispatch(new LevelLoadedEvent(0));
            GlobalState.EventService.Dispatch(new Ropes.ActivateSimulationRopesEvent());
            GlobalState.Instance.Services.SetInstance<EventService>(editorEventService);
            while (elapsedTime < runTime)
            {
                // deltaTime is scaled, so runTime counts game seconds; with scale 4 and runTime 8
                // the loop takes about 2 real seconds.
                elapsedTime += Time.deltaTime;
                progressBar.fillAmount = Mathf.Min(elapsedTime / runTime, 1f);
                yield return null;
            }

            loader.RecordRopePositions();
            levelData = loader.GetJSON();
        }
        else
        {
            GlobalState.Instance.Services.SetInstance<EventService>(editorEventService);
        }

        // Every child of the bubbles container is destroyed, whether or not ropes were simulated.
        foreach (Transform bubbles in bubbles.transform)
        {
            Destroy(bubbles.gameObject);
        }

        Time.timeScale = 1f;
        Time.fixedDeltaTime = oldFixedDeltaTime;
        callback(levelData);

        progressBar.gameObject.SetActive(false);
    }
}
