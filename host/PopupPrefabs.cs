// Popup prefabs (art) do not exist: each popup definition without one gets a blank prefab holding
// the bare Popup component, so a popup opens (showing nothing) and can be left. A test that needs a
// popup's own component gives its definition a prefab of its own.
using UI.Popup;
using UnityEngine;

internal static class PopupPrefabs
{
    public static void Give()
    {
        PopupFactory.GetFactory(factory =>
        {
            foreach (PopupType type in System.Enum.GetValues(typeof(PopupType)))
            {
                PopupDefinition definition = factory.ContainsKey(type) ? factory.GetDefinitionByType(type) : null;
                if (definition != null && definition.Prefab == null)
                {
                    definition.Prefab = Resources.Load<Popup>("Popups/" + definition.AssetName).gameObject;
                }
            }
        });
    }
}
