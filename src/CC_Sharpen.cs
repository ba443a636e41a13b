/*
 * Sharpens the camera image with a strength and clamp, skipping the shader when strength is zero.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Colorful/Sharpen")]
public class CC_Sharpen : CC_Base {
	[Range(0f, 5f)]
	public float strength = 0.6f;
	[Range(0f, 1f)]
	public float clamp = 0.05f;

	void OnRenderImage(RenderTexture source, RenderTexture destination) {
		if (strength == 0) {
			Graphics.Blit(source, destination);
			return;
		}

		// One pixel's size in UV units, e.g. 1/1920 on a 1920-pixel-wide screen; it is recomputed
		// each frame, so it follows resolution changes.
		material.SetFloat("_PX", 1.0f / Screen.width);
		material.SetFloat("_PY", 1.0f / Screen.height);
		material.SetFloat("_Strength", strength);
		material.SetFloat("_Clamp", clamp);
		Graphics.Blit(source, destination, material);
	}
}
