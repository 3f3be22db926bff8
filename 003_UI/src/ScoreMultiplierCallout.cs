/*
 * Pooled popup that shows a score, with a multiplier or a random cheer, at the average position of
 * the popped bubbles. Callers pass values to Initialize, add positions with
 * ProcessCalloutPositions and call Show. After a configured delay the coroutine waits until
 * CheckItems is emptied elsewhere, then writes the text, moves onto a registered canvas, moves
 * aside from listed callouts, clamps inside the parent and starts the animator. FinishAnimation
 * hands it back to the pool.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScoreMultiplierCallout : MonoBehaviour
{
    #region PRIVATE CONST

    private const string CHEER_KEY = "score_";
    private const string BONUS_KEY = "score_bonus";

    #endregion

    #region SERIALIZED FIELDS

    [SerializeField]
    private Text text;

    [SerializeField]
    private TextEffectController effectController;

    [SerializeField]
    private float lingerTime;

    /// <summary>
    /// Format template: the elements are joined by newlines and filled with {0} multiplier, {1}
    /// score, {2} cheer and {3} bonus text. The cheer path uses only elements 1 and 2, so at least
    /// three entries are needed.
    /// </summary>
    [SerializeField]
    private string[] lines;

    #endregion

    #region PRIVATE FIELDS

    private Animator animator;
    private readonly List<GameObject> calloutObjects = new List<GameObject>();
    private readonly HashSet<Bubble> checkItems = new HashSet<Bubble>();
    private float xPositionTotal = 0f;
    private float yPositionTotal = 0f;
    private int counter = 0;
    private Color defaultTextColor;
    private Util.GameObjectPool overlayPool;
    private int multiplier;
    private int score;

    #endregion

    #region Properties

    public List<GameObject> CalloutObjects { get { return calloutObjects; } }
    public HashSet<Bubble> CheckItems { get { return this.checkItems; } }
    #endregion

    public void Awake()
    {
        this.defaultTextColor = this.text.color;
        this.animator = this.GetComponent<Animator>();
        // The animator stays off until placement is finished, so the animation never plays from an
        // unplaced position.
        this.animator.enabled = false;
    }

    public void Initialize(int multiplier, int score)
    {
        this.multiplier = multiplier;
        this.score = score;
    }

    public void ResetState()
    {
        this.transform.position = Vector3.zero;
        this.CheckItems.Clear();
        this.xPositionTotal = 0;
        this.yPositionTotal = 0;
        this.counter = 0;
        this.text.color = defaultTextColor;
    }

    public void Show(Util.GameObjectPool overlayPool)
    {
        this.overlayPool = overlayPool;
        StartCoroutine(DelayedShow());
    }

    public void DisableShadow()
    {
        this.effectController.Hide();
    }

    public void EnableShadow()
    {
        this.effectController.Show();
    }

    public void FinishAnimation()
    {
        this.animator.enabled = false;
        // overlayPool is set only in Show, so this requires Show to have run.
        overlayPool.Release(this.gameObject);
    }

    private IEnumerator DelayedShow()
    {
        var config = GlobalState.Instance.Config.scoring;
        yield return new WaitForSeconds(config.multiplierCalloutDelay);

        // The averages are taken here, after the delay but before waiting on CheckItems, so
        // positions added later do not move the callout. For example, bubbles at x 1 and 3 give 2.
        // With no positions the totals are used as they are, which is 0 after ResetState.
        float xAverage = this.counter != 0 ? this.xPositionTotal / this.counter : this.xPositionTotal;
        float yAverage = this.counter != 0 ? this.yPositionTotal / this.counter : this.yPositionTotal;
        while (this.CheckItems.Count > 0)
        {
            yield return null;
        }

        SetCalloutText();

        this.transform.position = new Vector3(xAverage, yAverage, this.transform.position.z);

        var canvasMover = this.GetComponent<MoveToRegisteredCanvas>();
        canvasMover.Move();

        // Waits one frame at a time until Move has given the callout a parent, because
        // ClampToParent reads the parent's RectTransform.
        while (this.transform.parent == null)
        {
            yield return null;
        }

        CheckForOverlappingCallouts();
        ClampToParent();
        this.animator.enabled = true;
    }

    private void SetCalloutText()
    {
        if (multiplier > 0)
        {
            string bonusText = GlobalState.TranslationService.GetTranslationForKey(BONUS_KEY);
            this.text.text = string.Format(string.Join("\n", this.lines), multiplier, score, string.Empty, bonusText);
        }
        else
        {
            string cheerText = GetRandomCheer();
            this.text.text = string.Format(this.lines[1] + "\n" + this.lines[2], 0, score, cheerText, string.Empty);
        }
    }

    public void ProcessCalloutPositions(Bubble model)
    {
        if (model != null && model.gameObject != null)
        {
            this.counter++;
            this.xPositionTotal += model.gameObject.transform.position.x;
            this.yPositionTotal += model.gameObject.transform.position.y;
        }
    }

    private void ClampToParent()
    {
        var rectTransform = this.GetComponent<RectTransform>();
        var parentRect = (rectTransform.parent as RectTransform).rect;
        var myRect = rectTransform.rect;
        var position = rectTransform.localPosition;

        rectTransform.localPosition += new Vector3(
            this.ComputeRectOffset(myRect.xMin + position.x, myRect.xMax + position.x, parentRect.xMin, parentRect.xMax),
            this.ComputeRectOffset(myRect.yMin + position.y, myRect.yMax + position.y, parentRect.yMin, parentRect.yMax)
        );
    }

    /// <summary>
    /// Returns the shift that brings the span min..max inside the bounds, checking the low side
    /// first. With bounds -100..100, the span -120..80 gives +20 and the span 10..130 gives -30.
    /// </summary>
    private float ComputeRectOffset(float min, float max, float minBounds, float maxBounds)
    {
        var offset = 0f;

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
        var rectTransform = this.GetComponent<RectTransform>();
        var myRect = rectTransform.rect;

        for (int i = 0; i < this.CalloutObjects.Count; ++i)
        {
            var otherRect = this.CalloutObjects[i].GetComponent<RectTransform>().rect;

            if (myRect.Overlaps(otherRect))
            {
                // On overlap the shift uses the larger xMax and yMax of the two rects. With xMax
                // 50 and yMax 20, an even index moves by (87.5, 35) and an odd index by (-87.5,
                // 20).
                float x = myRect.xMax > otherRect.xMax ? myRect.xMax : otherRect.xMax;
                x *= 1.75f;

                float y = myRect.yMax > otherRect.yMax ? myRect.yMax : otherRect.yMax;
                if (i % 2 == 0)
                {
                    y *= 1.75f;
                }
                else
                {
                    x *= -1f;
                }

                Vector3 offset = new Vector3(x, y, 0f);
                rectTransform.localPosition += offset;
            }
        }

        // Because the list is cleared, each call checks only callouts added since the last check.
        this.CalloutObjects.Clear();
    }

    private string GetRandomCheer()
    {
        // The int overload of Random.Range excludes its upper bound, so keys run from score_0 to
        // score_ followed by numCheers minus one.
        int index = Random.Range(0, GlobalState.Instance.Config.scoring.numCheers);
        return GlobalState.TranslationService.GetTranslationForKey(CHEER_KEY + index);
    }
}
