/*
 * A trigger that aims ChaseCamera at cameraTarget with its own zoom and damping while active. On
 * Deactivate it hands the camera back to the player with the default settings.
 */
using UnityEngine;

public class PointOfInterest : Trigger {
	public GameObject cameraTarget;
	public float zoom;
	public float damping;
	public string message;
	
	public override void Activate(Player player) {
		ChaseCamera.GET.target = cameraTarget;
		ChaseCamera.GET.SetParams(zoom,damping);
	}

	public override void Deactivate(Player player) {
		ChaseCamera.GET.target = PlayerController.GET.player.gameObject;
		ChaseCamera.GET.SetDefaults();
	}

}
