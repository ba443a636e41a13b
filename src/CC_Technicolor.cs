/*
 * Applies a technicolor-style effect through the base material every frame, with no bypass path.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Colorful/Technicolor")]
public class CC_Technicolor : CC_Base {
	[Range(0f, 8f)]
	public float exposure = 4f;
	public Vector3 balance = new Vector3(0.25f, 0.25f, 0.25f);
	[Range(0f, 1f)]
	public float amount = 0.5f;

	protected virtual void OnRenderImage(RenderTexture source, RenderTexture destination) {
		// Both values reach the shader inverted: exposure 6 on the 0–8 slider arrives as 2, and a
		// balance of 0.25 per channel arrives as 0.75.
		material.SetFloat("_Exposure", 8f - exposure);
		material.SetVector("_Balance", Vector3.one - balance);
		material.SetFloat("_Amount", amount);
		Graphics.Blit(source, destination, material);
	}
}
