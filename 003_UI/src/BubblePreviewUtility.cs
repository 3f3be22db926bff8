/*
 * Renders a GameObject once into a square texture through an off-screen orthographic camera and
 * caches the resulting sprite per target. The stage and camera are static: they are created on the
 * first lookup of any instance and shared afterwards. Each instance keeps its own sprite cache and
 * its own list of created textures. Clones are moved to layer 30, the only layer the camera culls
 * in, so nothing else in the scene appears in a preview.
 */
using System.Collections.Generic;
using UnityEngine;

public class BubblePreviewUtility
{
	private const float DEFAULT_ORTHOGRAPHIC_SIZE = 0.248f;
	private const float ANIMATOR_DELTA_TIME = 1 / 30f;

	/// <summary>
	/// Static, so the stage is set up only once across all instances.
	/// </summary>
	private static bool setupStage = true;
	private static Camera previewCamera;
	private static Transform previewStage;
	private int textureSize;
	private float scaleFactor;

	private Dictionary<GameObject, Sprite> spriteLookup = new Dictionary<GameObject, Sprite>();
	private List<Texture2D> textureList = new List<Texture2D>();

	public BubblePreviewUtility(int textureSize, float scaleFactor)
	{
		this.textureSize = textureSize;
		this.scaleFactor = scaleFactor;
	}

	public Sprite LookupSprite(GameObject target)
	{
		Sprite result = null;

		// Targets are cached even when no sprite could be made, so a renderer-less object stores
		// null and is not checked again.
		if (!this.spriteLookup.TryGetValue(target, out result))
		{
			if (setupStage)
			{
				this.SetupPreviewStage();
				setupStage = false;
			}

			if (target.GetComponentsInChildren<Renderer>().Length > 0)
			{
				GameObject clone = GameObject.Instantiate(target, BubblePreviewUtility.previewStage);

				foreach (var animator in clone.GetComponentsInChildren<Animator>())
				{
					// Steps each animator once by 1/30 s so its animated state is applied to the
					// clone before rendering.
					animator.Update(ANIMATOR_DELTA_TIME);
				}

				this.MoveToLayer(clone.transform, 30);
				Rect rect = new Rect(0, 0, this.textureSize, this.textureSize);
				Texture2D texture = new Texture2D(this.textureSize, this.textureSize, TextureFormat.ARGB32, false);
				Vector2 pivot = new Vector2(0.5f, 0.5f);

				// ReadPixels copies from the active render texture, which is why the camera's
				// target is also made the active one.
				RenderTexture.active = RenderTexture.GetTemporary(this.textureSize, this.textureSize, 16, RenderTextureFormat.ARGB32);

				while (!RenderTexture.active.IsCreated())
				{
					//wait till isCreated returns true
				}

				BubblePreviewUtility.previewCamera.targetTexture = RenderTexture.active;
				// A larger scaleFactor zooms in and raises pixels per unit to match. With
				// scaleFactor 2 the size is 0.124 and the sprite uses 250 pixels per unit.
				BubblePreviewUtility.previewCamera.orthographicSize = DEFAULT_ORTHOGRAPHIC_SIZE / this.scaleFactor;
				BubblePreviewUtility.previewCamera.Render();
				texture.ReadPixels(rect, 0, 0, false);
				texture.Apply();

				RenderTexture.ReleaseTemporary(BubblePreviewUtility.previewCamera.targetTexture);
				BubblePreviewUtility.previewCamera.targetTexture = RenderTexture.active = null;
				GameObject.DestroyImmediate(clone);

				this.textureList.Add(texture);
				result = Sprite.Create(texture, rect, pivot, 125 * this.scaleFactor, 1);
			}

			this.spriteLookup.Add(target, result);
		}

		return result;
	}

	public void ReleaseTextures()
	{
		// Sprites already handed out use these textures and stop drawing once the textures are
		// destroyed.
		foreach (Texture2D texture in this.textureList)
		{
			GameObject.DestroyImmediate(texture, false);
		}
	}

	private void MoveToLayer(Transform root, int layer)
	{
		root.gameObject.layer = layer;

		foreach (Transform child in root)
		{
			this.MoveToLayer(child, layer);
		}
	}

	private void SetupPreviewStage()
	{
		GameObject stage = new GameObject("PreviewStage");
		stage.hideFlags = HideFlags.HideAndDontSave;
		BubblePreviewUtility.previewStage = stage.transform;
		BubblePreviewUtility.previewCamera = stage.GetComponentInChildren<Camera>();

		if (BubblePreviewUtility.previewCamera == null)
		{
			GameObject cameraClone = new GameObject("PreviewCamera");
			cameraClone.hideFlags = HideFlags.HideAndDontSave;
			cameraClone.transform.parent = BubblePreviewUtility.previewStage;
			cameraClone.transform.localPosition = new Vector3(0, 0, -10);
			
			BubblePreviewUtility.previewCamera = cameraClone.AddComponent<Camera>();
			// Renders only layer 30, matching MoveToLayer, and clears to transparent black. Being
			// disabled, the camera draws only on the explicit Render call.
			BubblePreviewUtility.previewCamera.cullingMask = (1 << 30);
			BubblePreviewUtility.previewCamera.backgroundColor = new Color(0f, 0f, 0f, 0f);
			BubblePreviewUtility.previewCamera.clearFlags = CameraClearFlags.Color;
			BubblePreviewUtility.previewCamera.orthographic = true;
			BubblePreviewUtility.previewCamera.orthographicSize = DEFAULT_ORTHOGRAPHIC_SIZE;
			BubblePreviewUtility.previewCamera.enabled = false;
			BubblePreviewUtility.previewCamera.depth = -2;
		}
	}
}
