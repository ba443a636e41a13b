/*
 * Distorts the camera image with a time-driven wobble: Update advances timer by speed per second
 * while autoTimer is on, and each render passes timer and scale to the shader.
 */
using UnityEngine;

[AddComponentMenu("Colorful/Wiggle")]
[ExecuteInEditMode]
public class CC_Wiggle : CC_Base {
	public float timer;
	public float speed = 1f;
	public float scale = 12f;
	public bool autoTimer = true;

	void Update() {
		if (autoTimer)
			timer += speed * Time.deltaTime;
	}

	void OnRenderImage(RenderTexture source, RenderTexture destination) {
		material.SetFloat("_Timer", timer);
		material.SetFloat("_Scale", scale);
		Graphics.Blit(source, destination, material);
	}
}
