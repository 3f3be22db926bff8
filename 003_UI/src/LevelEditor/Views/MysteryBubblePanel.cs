using System.Collections.Generic;
using Model;
using UnityEngine;

namespace LevelEditor.Views
{
    /// <summary>
    /// A list of colour cycles of the level (e.g. its dice), one MysteryColorCycle row each, in the
    /// order of the level's list: a row's position is the number the board's bubbles refer to.
    /// </summary>
    public abstract class MysteryBubblePanel : MonoBehaviour
    {
        [SerializeField]
        protected LevelManipulator manipulator;
        [SerializeField]
        private MysteryColorCycle rowPrefab;
        [SerializeField]
        private Transform content;

        protected readonly List<MysteryColorCycle> instances = new List<MysteryColorCycle>();

        protected abstract List<ColorCycleDefinition> DataLocation { get; }

        public abstract void Activate(MysteryColorCycle instance);

        public abstract void Delete(MysteryColorCycle instance);

        public abstract void RemoveInstancesFromBoard(int removedIndex);

        /// <summary>
        /// Rebuilds the rows from the level's list.
        /// </summary>
        public void Refresh()
        {
            while (this.instances.Count > 0)
            {
                this.Remove(this.instances[0]);
            }
            foreach (ColorCycleDefinition definition in this.DataLocation)
            {
                this.CreateRow(definition);
            }
        }

        /// <summary>
        /// Adds a new cycle to the level (button).
        /// </summary>
        public void Add()
        {
            var definition = new ColorCycleDefinition { colors = new int[0] };
            this.DataLocation.Add(definition);
            this.CreateRow(definition);
        }

        protected void Start()
        {
            GlobalState.EventService.AddEventHandler<LevelEditorLoadEvent>(this.Refresh);
            this.Refresh();
        }

        protected void OnDestroy()
        {
            GlobalState.EventService.RemoveEventHandler<LevelEditorLoadEvent>(this.Refresh);
        }

        protected void Remove(MysteryColorCycle instance)
        {
            this.instances.Remove(instance);
            Destroy(instance.gameObject);
        }

        private void CreateRow(ColorCycleDefinition definition)
        {
            MysteryColorCycle row = Instantiate(this.rowPrefab, this.content, false);
            this.instances.Add(row);
            row.Initialize(this, definition);
            row.SetIndex(this.instances.Count);
        }
    }
}
