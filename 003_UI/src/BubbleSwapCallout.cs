/*
 * Fades and spins the callout sprites in response to PlayerIdleEvent. Each event stops earlier
 * coroutines, then builds a one-second alpha fade: toward 1 when idle, toward 0 otherwise. When
 * idle, the fade runs on its own and the spin never ends until the next event. When not idle, the
 * spin steps the fade itself and stops when the fade does.
 */
using System.Collections;
using Event;
using UnityEngine;

public sealed class BubbleSwapCallout : MonoBehaviour
{
  #pragma warning disable 0649
  [SerializeField] float rotateSpeed;
  [SerializeField] SpriteRenderer[] sprites;
  #pragma warning restore 0649

  Transform myTransform;

  public void Start()
  {
    myTransform = transform;
    GlobalState.EventService.AddEventHandler<PlayerIdleEvent>(OnPlayerIdle);
  }

  void OnPlayerIdle(PlayerIdleEvent gameEvent)
  {
    StopAllCoroutines();

    float alpha = gameEvent.idle ? 1 : 0;
    var fadeRoutine = FadeAlpha(1 - alpha, alpha, 1f);
    if (gameEvent.idle)
    {
      StartCoroutine(fadeRoutine);
      StartCoroutine(Spin(fadeRoutine, (c) => true));
    }
    else
    {
      // MoveNext advances the fade once per spin frame, so spinning lasts exactly as long as the
      // fade-out.
      StartCoroutine(Spin(fadeRoutine, (c) => c.MoveNext()));
    }
  }

  IEnumerator Spin(IEnumerator coroutine, System.Func<IEnumerator, bool> predicate)
  {
    while (predicate(coroutine))
    {
      myTransform.localRotation *= Quaternion.AngleAxis(rotateSpeed * Time.deltaTime, Vector3.forward);
      yield return null;
    }
  }

  IEnumerator FadeAlpha(float start, float end, float duration)
  {
    float time = 0;
    // Yielding first means the first step changes no colour. The loop ends on the first frame
    // where time passes duration, and there Lerp clamps alpha to end; for example, time 0.5 of 1
    // gives alpha 0.5 when fading in.
    do
    {
      yield return null;
      time += Time.deltaTime;

      float alpha = Mathf.Lerp(start, end, time / duration);
      foreach(var renderer in sprites)
        renderer.color = new Color(1, 1, 1, alpha);
    } while (time <= duration);
  }
}
