/*
 * Draws the boss's health as one image per HP and keeps it in step with the boss goal. Start waits
 * for a GoalCreatedEvent, and the first BossMode goal ends that wait, is drawn and is then
 * observed, so every later change redraws. Each redraw stores the totals in Level.levelState and
 * rebuilds and lays out the images only when the HP count changes. It then swaps full and empty
 * sprites, bursts particles on newly emptied images and scales the images by HP count.
 */
using Goal;
using DeviceOrientation;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Caldevan.BossMode {

	public sealed class BossHealthDisplay : MonoBehaviour {

		private const int IPHONE_X_WIDTH = 1125;
		private const int IPHONE_X_HEIGHT = 2436;
		private const float NATIVE_SIZE_MULTIPLIER = 0.75f;
		private const float HP_WIDTH = 35f;
		private const float HP_CELL_SIZE = 50f;
		private const float HP_SPACING = 20f;

		[SerializeField]
		Sprite emptySprite;

		[SerializeField]
		Sprite fullSprite;

		[SerializeField]
		SpriteRenderer hpPrefab;

		[SerializeField]
		RectTransform hpContainer;

		[SerializeField]
		GameObject hitParticles;
		
		[SerializeField]
		float particleDuration;

		[SerializeField]
		float spacing;

		[SerializeField]
		float leftPadding;

		[SerializeField]
		float rightPadding;

		[SerializeField]
		RectTransform landscapeContainer;

		[SerializeField]
		DeviceRotationAssetHandler rotationAssetHandler;

		/// <summary>
		/// Starts empty so the first redraw always builds images.
		/// </summary>
		Image[] images = new Image[0];

		public void Start() {
			GlobalState.EventService.AddEventHandler<GoalCreatedEvent>(OnGoalCreated);
		}
		
		//--------------------------------------------------------------------------------------------------------------

		void UpdateImages(LevelGoal goal) {

			var health = goal.TargetValue;
			var damage = goal.CurrentValue;

			Level.levelState.redBaronTotalShields = health;
			// Remaining shields are target minus current: 5 HP with 2 damage leaves 3.
			Level.levelState.redBaronShieldsRemaining = health - damage;

			// Layout runs only together with a rebuild, so only a change in HP count repositions
			// images.
			if (images.Length != health) {
				RebuildImages(health);
				SetImagePositions(health);
			}

			// True only at exactly 1125 by 2436 pixels in either orientation; such screens get
			// particles at 0.75 scale.
			bool deviceIsIphoneX = ((Screen.width == IPHONE_X_WIDTH) && (Screen.height == IPHONE_X_HEIGHT)) || ((Screen.height == IPHONE_X_WIDTH) && (Screen.width == IPHONE_X_HEIGHT));

			for (var i = 0; i < health; ++i) {

				// Holds the previous sprite; freshly built images have none, so their first draw
				// makes no particles.
				var wasFull = images[i].sprite;

				// Damage empties images from index 0 upward: 5 HP with 2 damage leaves 0 and 1
				// empty and 2 to 4 full.
				images[i].sprite = (i >= damage) ? fullSprite : emptySprite;

				// Particles appear only for a full-to-empty change on an enabled image; disabled
				// images get none.
				if ((wasFull == fullSprite) && (images[i].sprite == emptySprite) && images[i].enabled) { 
					var particle = Instantiate(hitParticles, images[i].transform);
					particle.transform.localPosition = Vector3.zero;
					particle.transform.localScale = !deviceIsIphoneX ? Vector3.one : Vector3.one * NATIVE_SIZE_MULTIPLIER;
					Destroy(particle, particleDuration);
				}

				images[i].SetNativeSize();

				// Scale by HP count: up to 4 gives 0.75, 5 gives 0.80, 6 gives 0.70, 7 or more
				// gives 0.65. This replaces the unit scale set during layout.
				var diff = 1f;
				if (health <= 4) {
					diff *= 0.75f;
				}
				else if (health == 5) {
					diff *= 0.80f;
				}
				else if (health == 6) {
					diff *= 0.70f;
				}
				else {
					diff *= 0.65f;
				}

				images[i].rectTransform.localScale = Vector3.one * diff;
			}
		}

		//--------------------------------------------------------------------------------------------------------------

		void RebuildImages(int count) {

			var imgs = new Image[count];

			var oldCount = images.Length;
			// Keeps the first min(old, new) images: going from 5 to 3 destroys indices 3 and 4,
			// and going from 3 to 5 creates 3 and 4.
			var len = Mathf.Min(count, oldCount);

			for (var i = 0; i < len; ++i) {
				imgs[i] = images[i];
			}

			for (var i = len; i < oldCount; ++i) {
				// Removed from the rotation handler's lists before destruction, so those lists
				// hold no destroyed images.
				if (rotationAssetHandler != null) {
					rotationAssetHandler.auxLandscapeModeAssets.Remove(images[i]);
					rotationAssetHandler.auxPortraitModeAssets.Remove(images[i]);
				}
				Destroy(images[i].gameObject);
			}

			var components = new[] { typeof(RectTransform), typeof(Image) };

			// Read only when a rotation handler is set; new images then copy this Image's enabled
			// flag.
			var parent = GetComponent<Image>();

			for (var i = len; i < count; ++i) {

				var go = new GameObject(string.Format("HP {0}", i), components);

				go.transform.SetParent(transform, false);
				go.transform.SetAsLastSibling();

				imgs[i] = go.GetComponent<Image>();

				if (rotationAssetHandler != null) {
					// Images go to the landscape list when this display has a landscape container,
					// and to the portrait list otherwise.
					if (landscapeContainer != null) {
						Image img = go.GetComponent<Image>();
						img.enabled = parent.enabled;
						rotationAssetHandler.auxLandscapeModeAssets.Add(img);
					}
					else {
						Image img = go.GetComponent<Image>();
						img.enabled = parent.enabled;
						rotationAssetHandler.auxPortraitModeAssets.Add(img);
					}
				}
			}

			images = imgs;
		}

		//--------------------------------------------------------------------------------------------------------------

		void SetImagePositions(int health) {

			// In portrait mode it's the 1-line HUD of Boss Mode, which is a HLG that is taken care of elsewhere.
			if (landscapeContainer == null) {
				for (var i = 0; i < images.Length; ++i) {

					// The layout element is added only once and sets each HP's preferred width and
					// height to 35.
					if (images[i].GetComponent<LayoutElement>() == null) {
						var layoutElement = images[i].gameObject.AddComponent<LayoutElement>();
						layoutElement.preferredWidth = layoutElement.preferredHeight = HP_WIDTH;
					}

					images[i].transform.SetParent(hpContainer);
					images[i].transform.localScale = Vector2.one;
				}
			}
			// Manually build the 2-line HUD for Landscape.
			else {
				// Three rows above 6 HP and two otherwise; each row is a centred grid of 50-unit
				// cells spaced 20 apart.
				var rowCount = (health > 6) ? 3 : 2;

				// (1) Create as many rows as needed.
				for (var i = 0; i < rowCount; ++i) {
					var row = new GameObject("Row " + i);					
					row.AddComponent<LayoutElement>();
					var grid = row.AddComponent<GridLayoutGroup>();
					grid.cellSize = new Vector2(HP_CELL_SIZE, HP_CELL_SIZE);
					grid.spacing = new Vector2(HP_SPACING, 0);
					grid.childAlignment = TextAnchor.MiddleCenter;
					row.transform.SetParent(landscapeContainer);
					row.transform.localScale = Vector2.one;
				}

                // (2) Compute row that should be split. 
                var splitRow = (int) Mathf.Floor(health * 0.5f);
                // The first row holds splitRow images and each following row holds one more, with
                // the last row taking the rest. 5 HP gives 2+3, 6 gives 3+3, 7 gives 2+3+2 and 8
                // gives 3+4+1.
                if (health >= 7) {
					splitRow--;
				}

				var rowCounter = 0;
				var imageCounter = 0;
				
				// (3) Assign children to HP rows.
				for (int healthIndex = 0; healthIndex < images.Length; healthIndex++) {
					if (imageCounter == splitRow) {
						rowCounter++;
						splitRow++;
						imageCounter = 0;
					}
					
					if (images[healthIndex].GetComponent<LayoutElement>() == null) {
						images[healthIndex].gameObject.AddComponent<LayoutElement>();
					}

					images[healthIndex].transform.SetParent(landscapeContainer.GetChild(rowCounter));
					images[healthIndex].transform.localScale = Vector2.one;

					imageCounter++;
				}
			}
		}

		void AdjustSize(float width) {
			var containerRectTransform = (RectTransform)transform;
			// Width becomes the given width plus both paddings, and height is kept.
			containerRectTransform.sizeDelta = new Vector2(width + leftPadding + rightPadding, containerRectTransform.sizeDelta.y);
		}

		void OnGoalCreated(GoalCreatedEvent gameEvent) {
			if (gameEvent.Goal.Type == GoalType.BossMode) {
				// Unsubscribed first, so later goals are ignored and the goal listener is added
				// only once.
				GlobalState.EventService.RemoveEventHandler<GoalCreatedEvent>(OnGoalCreated);
				UpdateImages(gameEvent.Goal);
				gameEvent.Goal.AddListener(OnGoalChanged);
			}
		}

		void OnGoalChanged(Observable target) {
			UpdateImages((LevelGoal)target);
		}
		
		//--------------------------------------------------------------------------------------------------------------
		// Tutorial things
		//--------------------------------------------------------------------------------------------------------------
		
		public Transform GetHealtHPPositionForTutorial() {
			// Needs at least one built image; before the boss goal arrives, images is empty and
			// this throws.
			return images[0].transform;
		}
	}
}
