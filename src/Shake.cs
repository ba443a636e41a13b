/*
 * Preset camera shakes built on iTween.ShakePosition. Each one shakes the parent of ChaseCamera's
 * object, so the camera must have a parent transform.
 */
using UnityEngine;

public class Shake {
	/// <summary>
	/// amount scales both axes; for example, 2 gives (0.1, 0.7, 0), a mostly vertical jolt.
	/// </summary>
	public static void Land(float shakeDelay=0f, float amount=1f) {
		GameObject cameraPos = ChaseCamera.GET.gameObject.transform.parent.gameObject;
		iTween.ShakePosition(cameraPos, iTween.Hash("amount", new Vector3(0.05f * amount,0.35f * amount,0), "time", 0.2f, "delay", shakeDelay));
	}
	
	public static void Bullet() {
		GameObject cameraPos = ChaseCamera.GET.gameObject.transform.parent.gameObject;
		iTween.ShakePosition(cameraPos, iTween.Hash("amount", new Vector3(0.2f,0.2f,0), "time", 0.2f));
	}
	
	public static void Explode() {
		GameObject cameraPos = ChaseCamera.GET.gameObject.transform.parent.gameObject;
		iTween.ShakePosition(cameraPos, iTween.Hash("amount", new Vector3(0.3f,0.3f,0), "time", 0.2f));
	}
	
	public static void Dash() {
		GameObject cameraPos = ChaseCamera.GET.gameObject.transform.parent.gameObject;
		// Shakes only along x.
		iTween.ShakePosition(cameraPos, iTween.Hash("amount", new Vector3(0.3f,0f,0f), "time", 0.2f));
	}
	
	/// <summary>
	/// Valve calls Stab(2, 5, 0), which shakes 0.4 units on x and y for five seconds.
	/// </summary>
	public static void Stab(float amount=1, float time=0.2f, float delay=0f) {
		GameObject cameraPos = ChaseCamera.GET.gameObject.transform.parent.gameObject;
		iTween.ShakePosition(cameraPos, iTween.Hash("amount", new Vector3(0.2f*amount,0.2f*amount,0), "time", time, "delay", delay));
	}
}
