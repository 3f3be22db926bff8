using Paths;
using UnityEngine;

namespace Caldevan.BossMode {

	/// <summary>
	/// The boss: it flies along the path it is given (while not stopped by an obstacle's effect)
	/// and takes hits. Each hit sends DamageBossEvent, which the boss goal counts against the
	/// shields (SetBossHealthEvent), and moves the animator's DamageLevel from 0 (unhurt) to
	/// MAX_DAMAGE_LEVEL (no shield left) for the damage skins.
	/// </summary>
	public sealed class BossController : MonoBehaviour {

		private const int MAX_DAMAGE_LEVEL = 4;

		[SerializeField]
		Animator animator;

		int health;
		int hits;
		bool stopped;

		public Path Path { get; private set; }

		public int Hits { get { return hits; } }

		void Awake() {
			if (animator == null) {
				animator = GetComponent<Animator>();
			}
			var events = GlobalState.EventService;
			events.AddEventHandler<SetBossPathEvent>(OnSetBossPath);
			events.AddEventHandler<SetBossHealthEvent>(OnSetBossHealth);
			events.AddEventHandler<StopBossEvent>(OnStopBoss);
			events.AddEventHandler<ResumeBossEvent>(OnResumeBoss);
		}

		void OnDestroy() {
			var events = GlobalState.EventService;
			events.RemoveEventHandler<SetBossPathEvent>(OnSetBossPath);
			events.RemoveEventHandler<SetBossHealthEvent>(OnSetBossHealth);
			events.RemoveEventHandler<StopBossEvent>(OnStopBoss);
			events.RemoveEventHandler<ResumeBossEvent>(OnResumeBoss);
		}

		void Update() {
			if (Path != null && !stopped && !Path.Complete) {
				var config = GlobalState.Instance.Config;
				transform.localPosition = Path.Advance(Time.deltaTime * config.boss.flightSpeed * config.bubbles.size);
			}
		}

		public void OnBossHit() {
			hits++;
			if (animator != null) {
				var level = health > 0 ? Mathf.CeilToInt((float)MAX_DAMAGE_LEVEL * hits / health) : MAX_DAMAGE_LEVEL;
				animator.SetInteger("DamageLevel", Mathf.Min(level, MAX_DAMAGE_LEVEL));
				animator.SetTrigger("Hit");
			}
			GlobalState.EventService.Dispatch(new DamageBossEvent());
		}

		void OnSetBossPath(SetBossPathEvent gameEvent) {
			Path = gameEvent.path;
		}

		void OnSetBossHealth(SetBossHealthEvent gameEvent) {
			health = gameEvent.health;
			hits = 0;
		}

		void OnStopBoss() {
			stopped = true;
		}

		void OnResumeBoss() {
			stopped = false;
		}
	}
}
