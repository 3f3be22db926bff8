/*
 * Centres this sprite on the main camera while keeping its own depth, then scales it to cover the
 * camera's orthographic view exactly.
 */
using UnityEngine;

public sealed class FillScreen : MonoBehaviour {
    public void Start() {
        Camera targetCamera = Level.MainCamera;
        MoveToCameraPosition(targetCamera);
        ScaleToFillCamera(targetCamera);
    }

    private void MoveToCameraPosition(Camera targetCamera) {
        Vector3 cameraPosition = targetCamera.transform.position;
        transform.position = new Vector3(cameraPosition.x, cameraPosition.y, transform.position.z);
    }

    private void ScaleToFillCamera(Camera targetCamera) {
        // For example, an orthographicSize of 5 and an aspect of 0.5625 give a height of 10 and a
        // width of 5.625.
        float height = 2f * targetCamera.orthographicSize;
        float width = height * targetCamera.aspect;

        Bounds meshBounds = GetComponent<SpriteRenderer>().sprite.bounds;
        // The scale divides by the sprite's unscaled size, so a 2 by 4 unit sprite under that
        // example camera gets a scale of 2.8125 by 2.5.
        transform.localScale = new Vector3(width / meshBounds.size.x, height / meshBounds.size.y, 1f);
    }
}
