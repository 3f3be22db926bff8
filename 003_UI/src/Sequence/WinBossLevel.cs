/*
 * Scripts the boss-level win through public steps: the bird escapes and flies a curved path to the
 * caldevan character, the boss moves off screen, and a rainbow spawns. On arrival the caldevan is
 * flagged, the bird destroyed, the inherited animator triggered, and a handler registered so a
 * later StartWinAnimationsEvent starts the bubble party.
 */
using System.Collections;
using UnityEngine;

namespace Sequence
{
    public sealed class WinBossLevel : WinLevel
    {
        [SerializeField]
        Transform boss;

        [SerializeField]
        Animator bird;

        [SerializeField]
        Animator caldevan;

        [SerializeField]
        GameObject rainbowPrefab;

        [SerializeField]
        float birdSpeed;

        [SerializeField]
        float planeSpeed;

        [SerializeField]
        AnimationCurve birdLateralCurve;

        [SerializeField]
        AnimationCurve birdRotationCurve;

        public void MakeBirdEscape()
        {
            bird.gameObject.SetActive(true);
            // Detaching with worldPositionStays keeps the bird at its current world position.
            bird.transform.SetParent(null, true);
            bird.SetBool("Escaped", true);
        }

        public void MoveBirdToCaldevan()
        {
            StartCoroutine(DoMoveBirdToCaldevan());
        }

        public void MoveBossOffScreen()
        {
            StartCoroutine(DoMoveBossOffScreen());
        }

        public void ShowRainbow()
        {
            Instantiate(rainbowPrefab, Vector3.zero, Quaternion.identity, null);
        }

        IEnumerator DoMoveBirdToCaldevan()
        {
            var transformService = Util.SingletonBehaviour<GlobalState>.Instance.Services.Get<Service.TransformService>();
            Transform target = transformService.Get(Registry.TransformUsage.BossBirdTarget);

            Transform birdTransform = bird.transform;
            Vector3 deltaVector = target.position - birdTransform.position;
            float totalDistance = deltaVector.magnitude;
            float distanceMoved = 0;
            Vector3 lateralDelta = Vector3.zero;

            deltaVector /= totalDistance;

            // The test removes the lateral offset, so it measures progress along the straight line
            // rather than the curved on-screen position.
            while ((birdTransform.position - lateralDelta - target.position).sqrMagnitude > Mathf.Epsilon)
            {
                yield return null;

                float distanceToMove = birdSpeed * Time.deltaTime;
                Vector3 newPosition = Vector3.MoveTowards(birdTransform.position - lateralDelta, target.position, distanceToMove);

                distanceMoved += distanceToMove;
                // Fraction of the straight path covered; at speed 5 over 0.1 s on a 10-unit path
                // it grows by 0.05, and it can pass 1 on the last frame since distanceToMove is
                // added unclamped.
                float interval = distanceMoved / totalDistance;

                // Crossing the direction with the z axis gives its in-plane perpendicular, scaled
                // by the lateral curve to bow the path.
                lateralDelta = Vector3.Cross(deltaVector, Vector3.forward) * birdLateralCurve.Evaluate(interval);
                birdTransform.position = newPosition + lateralDelta;
                birdTransform.localRotation = Quaternion.Euler(0, 0, 360 * birdRotationCurve.Evaluate(interval));
            }

            caldevan.SetBool("BirdCaught", true);

            Object.Destroy(bird.gameObject);

            animator.SetTrigger("BirdReachedCaldevan");

            GlobalState.EventService.AddEventHandler<StartWinAnimationsEvent>(OnStartWinAnimations);
        }

        IEnumerator DoMoveBossOffScreen()
        {
            Camera mainCamera = Level.MainCamera;
            // Half an orthographic view's width is orthographicSize times aspect, so this is one
            // unit beyond the right edge measured from x 0.
            float targetX = mainCamera.orthographicSize * mainCamera.aspect + 1;

            while (boss.position.x < targetX)
            {
                yield return null;
                boss.position = new Vector3(boss.position.x + planeSpeed * Time.deltaTime, boss.position.y);
            }
        }

        void OnStartWinAnimations()
        {
            caldevan.GetComponent<LauncherCharacterController>().StartBubbleParty();
        }
    }
}
