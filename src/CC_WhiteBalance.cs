/*
 * Shifts the image's white point toward the chosen white colour, with mode selecting the shader
 * pass.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Colorful/White Balance")]
public class CC_WhiteBalance : CC_Base {
	/// <summary>
	/// The default grey is picked from IsLinear when the field initialises: 0.72974 when IsLinear
	/// is true, 0.5 otherwise.
	/// </summary>
	public Color white = IsLinear ? new Color(0.72974f, 0.72974f, 0.72974f) : new Color(0.5f, 0.5f, 0.5f);
	public int mode = 1;

	protected virtual void OnRenderImage(RenderTexture source, RenderTexture destination) {
		material.SetColor("_White", white);
		Graphics.Blit(source, destination, material, mode);
	}
}
