/*
 * Activates the umbrella booster. When used mid-game it adds the Umbrella level modifier and
 * spawns the effect at once. When used before the game it waits for the level intro to finish,
 * then spawns the effect. The effect is parented to the game-view transform at its local origin.
 */
using UnityEngine;

namespace Booster
{
    public class UmbrellaBooster : InGameLevelModifierBooster
    {
        public GameObject umbrellaFx;
        public override void Activate()
        {
            base.Activate();
            Level level = GetComponentInParent<Level>();
            if (!preGameActivation)
            {
                level.AddModifier(Model.LevelModifierType.Umbrella, null);
                OnCompleteLevel();
            }
            else
            {
                GlobalState.EventService.AddEventHandler<LevelIntroCompleteEvent>(OnLevelIntroComplete);
            }

            // Set on both paths, after which the booster is disabled for the rest of this level.
            forceToggle = true;
            DisableForLevel();
        }

        public void OnCompleteLevel()
        {
            GameObject umbrellaUI = Instantiate(umbrellaFx);
            var parent = GlobalState.TransformService.Get(Registry.TransformUsage.GameView);
            umbrellaUI.transform.SetParent(parent,false);
            umbrellaUI.transform.localPosition = Vector3.zero;
            // Unhooks the intro handler so a later intro event does not spawn a second effect.
            GlobalState.EventService.RemoveEventHandler<LevelIntroCompleteEvent>(OnLevelIntroComplete);
        }

        private void OnLevelIntroComplete(LevelIntroCompleteEvent lic)
        {
            OnCompleteLevel();
        }

        protected override bool CheckType(Modifiers.LevelModifier modifier)
        {
            return modifier is Modifiers.UmbrellaModifier;
        }
    }
}
