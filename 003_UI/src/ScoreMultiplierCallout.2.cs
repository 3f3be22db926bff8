/*
 * Shows a pooled score callout after a configured delay. Callers first feed positions through
 * Show, ProcessCalloutPositions or ProcessTotalCalloutPosition, and set flags through UsedPowerup,
 * UsedSaveBird and the text overrides. DelayedShow then places the callout, clamps it inside its
 * parent, chooses the translated text and nudges it away from overlapping callouts. After that it
 * enables the animator and fires the modifier triggers a frame later. FinishAnimation hands the
 * object back to the pool given to Show, and ResetState clears the per-use state before the object
 * is used again.
 */
using Analytics.Events;
using AudioResources;
using BubbleColorDistributions;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Util;

public class ScoreMultiplierCallout : MonoBehaviour
{
    [SerializeField]
    private TextMeshPro scoreText;

    [SerializeField]
    private TextMeshPro calloutText;

    [SerializeField]
    private string[] lines;

    /// <summary>
    /// Together with counter, these hold either a sum of positions to average, or a final position
    /// when counter is zero.
    /// </summary>
    private float xPositionTotal;

    private float yPositionTotal;

    /// <summary>
    /// Number of positions added into the totals. Zero makes DelayedShow use the totals directly
    /// instead of dividing by it.
    /// </summary>
    private int counter;

    private List<GameObject> calloutObjects = new List<GameObject>();

    private GameObjectPool overlayPool;

    private int multiplier;

    private int score;

    private bool usedPowerup;

    private bool usedSavedBid;

    private Animator animator;

    private WaitForSeconds calloutAwait;

    private const string ANIM_POWERUP_SET = "UsePowerUp";

    private const string ANIM_POWERUP_RESET = "ResetPowerup";

    private const string ANIM_SAVED_BIRDS = "SavedBirds";

    /// <summary>
    /// An empty string means no override, so SetCalloutText picks the line from the flags and the
    /// multiplier.
    /// </summary>
    private string overrideTranslateKey = string.Empty;

    public List<GameObject> CalloutObjects
    {
        get
        {
            return calloutObjects;
        }
    }

    public void Awake()
    {
        // The wait object is built once here and reused on every show, so the delay config is read
        // only at Awake.
        calloutAwait = new WaitForSeconds(SingletonBehaviour<GlobalState>.Instance.Config.scoring.multiplierCalloutDelay);
        animator = GetComponent<Animator>();
        // The animator stays off until DelayedShow has positioned the callout and set its text, so
        // the animation can't start early.
        animator.enabled = false;
    }

    public void Initialize(int multiplier, int score)
    {
        this.multiplier = multiplier;
        this.score = score;
    }

    public void ResetState()
    {
        transform.position = Vector3.zero;

        xPositionTotal = 0.0f;

        yPositionTotal = 0.0f;

        counter = 0;

        usedPowerup = false;

        usedSavedBid = false;

        overrideTranslateKey = string.Empty;

        // The object stays inactive until DelayedShow activates it.
        gameObject.SetActive(false);
    }

    public void Show(GameObjectPool overlay)
    {
        overlayPool = overlay;
        // The coroutine runs on GlobalState because this object is inactive after ResetState, and
        // Unity can't start a coroutine on an inactive object.
        SingletonBehaviour<GlobalState>.Instance.RunCoroutine(DelayedShow());
    }

    public void Show(GameObjectPool overlay, Vector2 position)
    {
        xPositionTotal = position.x;
        yPositionTotal = position.y;

        // The counter is left as it is, so a zero counter makes the given position the final one.
        Show(overlay);
    }

    public void UsedPowerup()
    {
        usedPowerup = true;
    }

    public void UsedSaveBird()
    {
        usedSavedBid = true;
    }

    public void UseSecondaryText()
    {
        // Needs at least two serialized lines; UseTertiaryText needs three.
        overrideTranslateKey = lines[1];
    }

    public void UseTertiaryText()
    {
        overrideTranslateKey = lines[2];
    }

    public void AddToCalloutList(GameObject addToCallout)
    {
        calloutObjects.Add(addToCallout);
    }

    /// <summary>
    /// Wired up to a FinishedHandler event and run when the animation is finished
    /// </summary>
    public void FinishAnimation()
    {
        animator.enabled = false;
        // Returns the object to the pool passed to the most recent Show.
        overlayPool.Release(gameObject);
    }

    private IEnumerator DelayedShow()
    {
        yield return calloutAwait;

        if (counter == 0)
        {
            // Set position
            Vector3 totalPosition = new Vector3(xPositionTotal, yPositionTotal, transform.position.z);
            // Totals of zero put the callout at the parent's local origin. Any other value is
            // taken as a world position.
            if (xPositionTotal == 0 && yPositionTotal == 0)
            {
                transform.localPosition = totalPosition;
            } 
            else
            {
                transform.position = totalPosition;
            }
        }
        else
        {
            // With two positions (2,4) and (4,8), the totals are (6,12) and the counter is 2, so
            // the callout sits at (3,6).
            float xCoord = xPositionTotal / counter;
            float yCoord = yPositionTotal / counter;

            // Set position
            transform.position = new Vector3(xCoord, yCoord, transform.position.z);
        }

        // Set scale
        transform.localScale = Vector3.one;

        // Clamping comes before the overlap check, and both run before activation, so the first
        // visible frame already shows the final placement.
        ClampToParent();
        SetCalloutText();
        CheckForOverlappingCallouts();

        gameObject.SetActive(true);

        // Wait for one frame to show before animating
        yield return null;

        animator.enabled = true;

        // Wait for one frame again so that the callout animation state has been entered before triggering any additional animations
        yield return null;

        SetupModifications();
    }

    /// <summary>
    /// This calls additional triggered animations that account for different callout modifiers, like powerups or saved birds
    /// Do not call this until the animator is enabled and the "Hidden" state has been exited, otherwise triggered state changes will not happen properly
    /// </summary>
    private void SetupModifications()
    {
        // Exactly one of the powerup triggers always fires, so a reused callout doesn't keep the
        // powerup state from its last use.
        animator.SetTrigger(usedPowerup == false ? ANIM_POWERUP_RESET : ANIM_POWERUP_SET);

        if (usedSavedBid == true)
        {
            animator.SetTrigger(ANIM_SAVED_BIRDS);
        }
    }

    public void SetCalloutText()
    {
        // A zero score shows blank text instead of "0".
        scoreText.text = score == 0 ? string.Empty : score.ToString();

        if (lines.Length == 0)
        {
            // With no lines set, the callout text keeps whatever it held before.
            return;
        }

        // With a minClusterSize of 3 the threshold is 6, so a multiplier of 7 picks lines[1] while
        // 6 keeps lines[0].
        int clusterSizeDoubled = SingletonBehaviour<GlobalState>.Instance.Config.scoring.minClusterSize * 2;

        string translateKey = lines[0];
        
        if (overrideTranslateKey != string.Empty)
        {
            translateKey = overrideTranslateKey;
        }
#pragma warning disable 162
        else if (usedPowerup)
        {
            // Using a powerup takes precedence over an exclamatory message because they are mutually exclusive (as far as we know as of this implementation)
            translateKey = lines[2];
        }
        else if (multiplier > clusterSizeDoubled)
        {
            // Only use exclamatory version if they are different
            translateKey = lines[1];
        }
#pragma warning restore 162

        string translation = GlobalState.TranslationService.GetTranslationForKey(translateKey);
        calloutText.text = translation;
    }

    public void ProcessCalloutPositions(Vector2 position)
    {
        counter++;
        xPositionTotal += position.x;
        yPositionTotal += position.y;
    }

    public void ProcessTotalCalloutPosition(Vector2 calculatedPosition, int clusterSize)
    {
        // The calculated position is divided by clusterSize later, so it should be a sum. For
        // example, (9,6) with clusterSize 3 places the callout at (3,2).
        counter = clusterSize;
        xPositionTotal = calculatedPosition.x;
        yPositionTotal = calculatedPosition.y;
    }

    /// <summary>
    /// Ensure the score callout is within the screen bounds
    /// </summary>
    private void ClampToParent()
    {
        RectTransform calloutTransform = GetComponent<RectTransform>();
        // The parent must be a RectTransform, or this cast throws.
        Rect parentRect = ((RectTransform)calloutTransform.parent).rect;
        Rect rect = calloutTransform.rect;
        Vector3 localPos = calloutTransform.localPosition;

        // The offsets are in the parent's local space, and each axis is shifted on its own.
        calloutTransform.localPosition += new Vector3(
            ComputeRectOffset(rect.xMin + localPos.x, rect.xMax + localPos.x, parentRect.xMin, parentRect.xMax),
            ComputeRectOffset(rect.yMin + localPos.y, rect.yMax + localPos.y, parentRect.yMin, parentRect.yMax)
        );
    }

    /// <summary>
    /// With bounds 0 to 100, edges -5 to 20 give +5 and edges 90 to 110 give -10. If both edges are
    /// out, the min edge wins.
    /// </summary>
    private float ComputeRectOffset(float min, float max, float minBounds, float maxBounds)
    {
        float offset = 0f;

        if (min < minBounds)
        {
            offset = minBounds - min;
        }
        else if (max > maxBounds)
        {
            offset = maxBounds - max;
        }

        return offset;
    }

    public void CheckForOverlappingCallouts()
    {
        int calloutCount = CalloutObjects.Count;

        if (calloutCount == 0)
        {
            return;
        }

        RectTransform thisRectTransform = GetComponent<RectTransform>();
        Rect thisRect = thisRectTransform.rect;

        // Even indices shift the callout up and to the right, and odd indices shift it to the
        // left. Each overlap adds its own shift.
        for (int i = 0; i < calloutCount; i++)
        {
            Rect calloutRect = CalloutObjects[i].GetComponent<RectTransform>().rect;

            if (thisRect.Overlaps(calloutRect))
            {
                float moveAmountX = thisRect.xMax > calloutRect.xMax ? thisRect.xMax : calloutRect.xMax;
                moveAmountX *= 10.75f;
                float moveAmountY = thisRect.yMax > calloutRect.yMax ? thisRect.yMax : calloutRect.yMax;

                if ((i % 2) == 0)
                {
                    moveAmountY *= 500.0f;
                }
                else
                {
                    // Flip the X direction to move to the left instead of the right
                    moveAmountX *= -1;
                }

                Vector3 vectorToOffsetPosition = new Vector3(moveAmountX, moveAmountY, 0.0f);
                thisRectTransform.localPosition += vectorToOffsetPosition;
            }
        }

        // Clearing the list means each group of added callouts is checked only once, against the
        // next callout shown.
        CalloutObjects.Clear();
    }
}
