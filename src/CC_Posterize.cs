/*
 * Reduces the camera image to a set number of colour levels, always running the shader with no
 * bypass.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Colorful/Posterize")]
public class CC_Posterize : CC_Base {
	[Range(2, 255)]
	public int levels = 4;

	void OnRenderImage(RenderTexture source, RenderTexture destination) {
		material.SetFloat("_Levels", levels);
		Graphics.Blit(source, destination, material);
	}
}
