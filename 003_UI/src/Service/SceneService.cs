using System;
using System.Collections.Generic;
using Model.Boosters;

namespace Service
{
    /// <summary>
    /// Moves the game between scenes and carries what the next scene needs: the level to play, its
    /// data and type, the boosters picked before it, and the scene to return to.
    /// </summary>
    public interface SceneService : SharedService
    {
        /// <summary>
        /// A transition has started.
        /// </summary>
        event Action OnStartLoading;

        /// <summary>
        /// The next scene is loaded and waits for AllowTransition (also raised once at start, when
        /// the first scene is ready to be left).
        /// </summary>
        event Action OnSceneReady;

        /// <summary>
        /// The new scene is active.
        /// </summary>
        event Action OnFinishedLoading;

        int LevelNumber { get; set; }
        string NextLevelData { get; set; }
        LevelType NextLevelType { get; set; }
        string ReturnScene { get; set; }
        string PreviousScene { get; }
        int MapLevel { get; set; }
        int WorldID { get; set; }
        List<BoosterType> PreLevelBoosters { get; }

        /// <summary>
        /// Loads sceneName. Unless startImmediately, the loaded scene waits for AllowTransition.
        /// </summary>
        void TransitionToScene(string sceneName, bool startImmediately = false);

        /// <summary>
        /// Lets a held-back transition finish.
        /// </summary>
        void AllowTransition();

        void ReloadCurrentScene();

        /// <summary>
        /// Forgets the level that was about to be played.
        /// </summary>
        void Reset();
    }
}
