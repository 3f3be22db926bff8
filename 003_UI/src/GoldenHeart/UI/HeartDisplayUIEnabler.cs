/*
 * Keeps a heart display's animator and button layout in step with the user's golden-heart and
 * unlimited-lives flags. Each frame both flags are polled, and the animator and child text refresh
 * only when one changed. A hearts-changed handler, added on enable and removed on disable or
 * destroy, shows the button layout only while lives are limited.
 */
using UnityEngine;

namespace GoldenHeart.UI
{
	public class HeartDisplayUIEnabler : MonoBehaviour
	{
		private Animator animator;
		private bool wasGolden;
		private bool wasUnlimited;

		public GameObject btnLayout;

		private HeartsTimeTextUpdater heartText;

		public void Update()
		{
			CheckLiveState();
		}

		private void Start()
		{
			heartText = GetComponentInChildren<HeartsTimeTextUpdater>();
		}

		public void OnEnable()
		{
			// Resetting to false forces a refresh on enable when either flag is true; if both are
			// false the animator is left as it was.
			wasGolden = false;
			wasUnlimited = false;
			CheckLiveState();

			ToggleBtnLayout();
			
			GlobalState.EventService.AddEventHandler<HeartsChangedEvent>(OnHeartChanges);
		}

		public void OnHeartChanges()
		{
			ToggleBtnLayout();
		}

		private void ToggleBtnLayout()
		{
			if (btnLayout != null)
			{
				bool activateHearts = GlobalState.User.purchasables.hearts.UnlimitedLives == false;
				btnLayout.SetActive(activateHearts);
			}
		}

		private void CheckLiveState()
		{
			bool goldenHeartActive = GlobalState.User.purchasables.hearts.GoldenHeartIsActive;
			bool unlimitedLives = GlobalState.User.purchasables.hearts.UnlimitedLives;

			if (wasGolden != goldenHeartActive || wasUnlimited != unlimitedLives)
			{
				wasGolden = goldenHeartActive;
				wasUnlimited = unlimitedLives;

				animator.SetBool("GoldenHearts", goldenHeartActive);
				animator.SetBool("UnlimitedLives", unlimitedLives);

				// Null on the first enable, because Start runs after OnEnable.
				if (heartText != null)
				{
					heartText.UpdateText();
				}
			}
		}

		private void Awake()
		{
			animator = GetComponent<Animator>();
		}

		private void OnDestroy()
		{
			GlobalState.EventService.RemoveEventHandler<HeartsChangedEvent>(OnHeartChanges);
		}

		private void OnDisable()
		{
			GlobalState.EventService.RemoveEventHandler<HeartsChangedEvent>(OnHeartChanges);
		}
	}
}
