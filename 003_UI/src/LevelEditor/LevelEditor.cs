using System;
using System.IO;
using UnityEngine;

namespace LevelEditor
{
    /// <summary>
    /// The root object of the level editor scene (named "LevelEditor"). It opens the level held by
    /// the editor state, saves it after the rope pre-simulation, and asks before an action that
    /// throws work away.
    /// </summary>
    public class LevelEditor : MonoBehaviour
    {
        [SerializeField]
        private LevelManipulator manipulator;
        [SerializeField]
        private LevelSimulation simulation;
        [SerializeField]
        private GameObject confirmPanel;

        private Action pendingAction;

        protected void Start()
        {
            LevelEditorState state = LevelEditorState.Instance;
            if (state != null && !string.IsNullOrEmpty(state.LevelData))
            {
                this.manipulator.LoadLevel(state.LevelData);
            }
        }

        /// <summary>
        /// Shows the confirmation panel; the action runs only on Confirm.
        /// </summary>
        public void ConfirmAction(Action action)
        {
            this.pendingAction = action;
            this.confirmPanel.SetActive(true);
        }

        public void Confirm()
        {
            Action action = this.pendingAction;
            this.Cancel();
            if (action != null)
            {
                action();
            }
        }

        public void Cancel()
        {
            this.pendingAction = null;
            this.confirmPanel.SetActive(false);
        }

        /// <summary>
        /// Lets the ropes settle, then keeps the level in the editor state and writes it to the
        /// state's file.
        /// </summary>
        public void Save()
        {
            this.Save(null);
        }

        /// <summary>
        /// Saves, then plays the level in the Level scene; ReturnToEditor, kept across the loads,
        /// brings the player back to this scene, which opens the saved level again.
        /// </summary>
        public void TestPlay()
        {
            this.Save(() =>
            {
                Service.SceneService scenes = GlobalState.SceneService;
                scenes.NextLevelData = LevelEditorState.Instance.LevelData;
                scenes.ReturnScene = nameof(LevelEditor);
                DontDestroyOnLoad(new GameObject(nameof(ReturnToEditor), typeof(ReturnToEditor)));
                scenes.TransitionToScene(StringConstants.Scenes.LEVEL, true);
            });
        }

        private void Save(Action then)
        {
            this.simulation.Run(this.manipulator.GetLevelJSON(), json =>
            {
                LevelEditorState state = LevelEditorState.Instance;
                state.LevelData = json;
                if (!string.IsNullOrEmpty(state.LevelFilename))
                {
                    File.WriteAllText(state.LevelFilename, json);
                }
                if (then != null)
                {
                    then();
                }
            });
        }
    }
}
