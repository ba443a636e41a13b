/*
 * Tints the camera image with a chosen colour at the given density; a density of zero bypasses the
 * shader with a plain copy.
 */
using System;
using UnityEngine;

[AddComponentMenu("Colorful/Photo Filter")]
[ExecuteInEditMode]
public class CC_PhotoFilter : CC_Base {
	public Color color = new Color(1.0f, 0.5f, 0.2f, 1.0f);
	[Range(0f, 1f)]
	public float density = 0.35f;

	void OnRenderImage(RenderTexture source, RenderTexture destination) {
		if (density == 0) {
			Graphics.Blit(source, destination);
			return;
		}

		material.SetColor("_RGB", color);
		material.SetFloat("_Density", density);
		Graphics.Blit(source, destination, material);
	}
}
