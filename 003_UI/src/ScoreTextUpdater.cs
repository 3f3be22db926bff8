/*
 * Rolls the level score label from the number it shows to the new score over the configured
 * duration, eased by the config's rollup curve. The text's shadow and outline are hidden while it
 * rolls. A new score stops any running roll and starts another from whatever number is currently
 * shown.
 */
using System.Collections;
using UnityEngine;
using Util;

/// <summary>
/// Updates a UI.Text component to show the score of a current level.
/// </summary>
public class ScoreTextUpdater : LevelStateTextUpdater
{
    [SerializeField]
    private TextEffectController effectController;
    
    private IEnumerator rollup;
    private int lastScore;

    protected override void UpdateText(Observable target)
    {
        if (text != null && target != null)
        {
            int score = ((LevelState) target).score;
            if (score != lastScore)
            {
                if (rollup != null)
                {
                    StopCoroutine(rollup);
                }

                rollup = RollupCoroutine();
                StartCoroutine(rollup);
                
                lastScore = score;
            }
        }
    }

    IEnumerator RollupCoroutine()
    {
        GameConfig.ScoringConfig config = Util.SingletonBehaviour<GlobalState>.Instance.Config.scoring;
        // The start value is parsed from the label, so the label must hold a plain integer. A
        // restarted roll begins from the mid-way number.
        int startValue = int.Parse(text.text);
        // The end value is the base's built string for the new state, parsed as an integer.
        int endValue = int.Parse(BuildString());
        
        float timer = 0;
        effectController.Hide();
        while (timer < config.rollupDuration)
        {
            timer += Time.deltaTime;
            // The ratio is clamped to 0..1 before the curve. With a duration of 0.5 and a timer of
            // 0.25 it is 0.5, so a linear curve moves 100 toward 300 to 200.
            float value = Mathf.Max(0, Mathf.Min(1, timer / config.rollupDuration));
            value = config.rollup.Evaluate(value);
            text.text = ((int) Mathf.Round(startValue + (endValue - startValue) * value)).ToString();
            yield return null;
        }
        effectController.Show();
        // Clearing the handle means a later score change does not try to stop a finished
        // coroutine.
        rollup = null;
    }
}
