/*
 * Applies a lookup-texture colour grade to the camera image, blended by amount; with no texture
 * assigned the frame is copied through unchanged.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Colorful/Lookup Filter (Color Grading)")]
public class CC_LookupFilter : CC_Base {
	public Texture lookupTexture;
	[Range(0f, 1f)]
	public float amount = 1f;

	protected virtual void OnRenderImage(RenderTexture source, RenderTexture destination) {
		if (lookupTexture == null) {
			Graphics.Blit(source, destination);
			return;
		}

		material.SetTexture("_LookupTex", lookupTexture);
		material.SetFloat("_Amount", amount);
		// Pass 1 is chosen when IsLinear holds and pass 0 otherwise.
		Graphics.Blit(source, destination, material, IsLinear ? 1 : 0);
	}
}
