/*
 * Boss-level lose sequence that adds rain, a defeated bird and the boss fleeing across the screen,
 * each started by a public method. Rain and escape run as coroutines. When done, they set the
 * RainCompleted or BossEscaped trigger on the inherited animator to move the sequence on.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UI.Popup;

namespace Sequence {
    public sealed class LoseBossLevel : LoseLevel {
        
        [SerializeField]
        private Transform boss;
        [SerializeField]
        private Animator bird;
        [SerializeField]
        private float initialEscapeSpeed;
        [SerializeField]
        private float fullEscapeSpeed;
        [SerializeField]
        private GameObject rainPrefab;
        [SerializeField]
        private Image rainImage;

        private float speed;

        protected override string LevelScene { get { return "Scenes/BossLevel"; } }

        public void StartRaining() {
            Instantiate(rainPrefab, Vector3.zero, Quaternion.identity);
            rainImage.gameObject.SetActive(true);
            StartCoroutine(FadeRainOverlay());
        }

        public void ShowDefeatedBird() {
            bird.gameObject.SetActive(true);
            bird.SetBool("Defeated", true);
        }

        public void MakeBossEscape() {
            StartCoroutine(DoMakeBossEscape());
        }

        /// <summary>
        /// DoMakeBossEscape reads speed every frame, so calling this mid-escape changes the pace;
        /// starting the escape resets it to initialEscapeSpeed.
        /// </summary>
        public void SetBossSpeed(float bossSpeed) {
            speed = bossSpeed;
        }

        private IEnumerator DoMakeBossEscape() {
            Camera mainCamera = Level.MainCamera;
            // Half the orthographic view width plus a 5 unit margin; for example size 5 and aspect
            // 1.6 give 8 + 5 = 13.
            var targetX = mainCamera.orthographicSize * mainCamera.aspect + 5f;
            
            boss.GetComponent<Animator>().SetBool("LevelLost", true);
            speed = initialEscapeSpeed;
            while (boss.position.x < targetX) {
                // Waiting first means each step uses a real frame's deltaTime; the two-argument
                // Vector3 keeps y and sets z to 0.
                yield return null;
                boss.position = new Vector3(boss.position.x + speed * Time.deltaTime, boss.position.y);
            }

            animator.SetTrigger("BossEscaped");
        }

        private IEnumerator FadeRainOverlay() {
            float targetAlpha = 0.4f;
            float alpha = 0.0f;
            while (alpha < targetAlpha) {
                // Alpha grows by 0.4 per second, so the fade lasts about one second at any frame
                // rate, and Min makes the loop stop at exactly 0.4.
                alpha = Mathf.Min(targetAlpha, alpha + targetAlpha * Time.deltaTime);
                rainImage.color = new Color(0.0f, 0.0f, 0.0f, alpha);
                yield return null;
            }
            animator.SetTrigger("RainCompleted");
        }
    }
}
