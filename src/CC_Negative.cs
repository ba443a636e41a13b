/*
 * Inverts the camera image's colours, blended by amount; at zero the shader is skipped and the
 * frame is copied straight through.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Colorful/Negative")]
public class CC_Negative : CC_Base {
	[Range(0f, 1f)]
	public float amount = 1f;

	void OnRenderImage(RenderTexture source, RenderTexture destination) {
		if (amount == 0) {
			Graphics.Blit(source, destination);
			return;
		}

		material.SetFloat("_Amount", amount);
		Graphics.Blit(source, destination, material);
	}
}
