/*
 * When enabled, waits until the end of the frame and then scans every SpriteRenderer under this
 * object's parent, inactive ones included. It copies each sprite whose name contains spriteName
 * onto all target renderers, so if several match, the last one found wins. Start calls OnEnable
 * again, so the first activation scans twice.
 */
using UnityEngine;
using Util;

public class CopySprite : MonoBehaviour {

    // Inspector

    [SerializeField] private SpriteRenderer[] targetRenderers;
    [SerializeField] private string spriteName;

    // Behaviour

    protected void OnEnable() {
        FrameUtil.AtEndOfFrame(() => {
            if(transform.parent != null) {
                // Get all renderers nested under the parent
                SpriteRenderer[] stateSprites = transform.parent.GetComponentsInChildren<SpriteRenderer>(true);
                foreach(SpriteRenderer renderer in stateSprites) {
                    UpdateSpriteRenderer(renderer);
                }
            }
        });
    }

    protected void Start() {
        OnEnable();
    }

    // Implementation

    private void UpdateSpriteRenderer(SpriteRenderer renderer) {
        // Renderers without a sprite are skipped before the name is read.
        if(renderer.sprite != null && renderer.sprite.name.Contains(spriteName)) {
            foreach(SpriteRenderer targetRenderer in targetRenderers) {
                targetRenderer.sprite = renderer.sprite;
            }
        }
    }
}
