/*
 * Shell modifier. In play it parents a new instance of the ShellModifier prefab under the bubble,
 * loading the prefab once per modifier instance, and sets the shell's initial state from the
 * modifier data.
 */
using Model;
using UnityEngine;

namespace Modifiers {
    [BubbleModifier(BubbleModifierType.Shell)]
    public class ShellModifier : EditorBubbleModifier
    {
        private const string PREFAB_PATH = "ShellModifier";

        private GameObject prefab;

        public ShellModifier()
        {
        }

        public override BubbleModifierType ModifierType { get { return BubbleModifierType.Shell; } }
        public override string SpriteName { get { return "Shell Modifier"; } }

        protected override void ModifyGameObject(GameObject target, BubbleData.ModifierData data, BubbleData bubbleData)
        {
            CreateInstance(target, data);
        }

        private void CreateInstance(GameObject parent, BubbleData.ModifierData data)
        {
            prefab = prefab ?? GlobalState.AssetService.LoadAsset<GameObject>(PREFAB_PATH);
            var instance = Object.Instantiate(prefab);
            instance.name = "Shell Modifier";
            instance.transform.SetParent(parent.transform, false);

            var shellHandler = instance.GetComponent<ShellEventHandler>();
            if (shellHandler != null) {
                // Data "0" starts the shell open, any other integer starts it closed, and
                // non-numeric data throws.
                shellHandler.initialState = ((int.Parse(data.data) == 0) ? ShellState.Open : ShellState.Closed);
            }
        }
    }
}
