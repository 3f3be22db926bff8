using UnityEngine;

namespace PowerUps
{
    /// <summary>
    /// Creates the kids' power-up buttons of the Level scene once the level is loaded (each
    /// button's logic counts the level's bubbles of its type when it starts), sets each meter's
    /// size before its Start and announces each button with PowerUpCreatedEvent.
    /// </summary>
    public sealed class PowerUpButtonPopulator : MonoBehaviour
    {
        /// <summary>
        /// The meter's size: one fill over the level's bubbles of the kid's type (the legacy logic
        /// stops charging after this many fills). No level or config data holds a size.
        /// </summary>
        private const float MAX = 1f;

        /// <summary>
        /// The kids' button prefabs, one a kid.
        /// </summary>
        [SerializeField]
        private PowerUpButton[] buttonPrefabs;

        private void Start()
        {
            GlobalState.EventService.AddEventHandler<LevelLoadedEvent>(this.OnLevelLoaded);
        }

        private void OnDestroy()
        {
            GlobalState.EventService.RemoveEventHandler<LevelLoadedEvent>(this.OnLevelLoaded);
        }

        private void OnLevelLoaded()
        {
            // The buttons are built for the first load only.
            GlobalState.EventService.RemoveEventHandler<LevelLoadedEvent>(this.OnLevelLoaded);
            foreach (PowerUpButton prefab in this.buttonPrefabs)
            {
                PowerUpButton button = Instantiate(prefab, this.transform, false);
                button.Max = MAX;
                GlobalState.EventService.Dispatch(new PowerUpCreatedEvent(button.gameObject));
            }
        }
    }
}
