/*
 * Plays a one-time geolocation cutscene when the player triggers this computer. Input is locked
 * and the chase camera moves through a fixed series of scene objects, with sounds, messages and
 * shakes along the way. Geolocation targeting is then turned on in Power, and the camera and input
 * are restored. Activate uses a flag so the coroutine runs at most once per instance.
 */
using System.Collections;
using UnityEngine;

public class GeoComputer : Trigger
{
	private bool activated;

	public override void Activate(Player player)
	{
		// The flag is set before the coroutine starts, so any later activation, during or after
		// the cutscene, does nothing.
		if (!activated)
		{
			activated = true;
			StartCoroutine(GeoComputerActivate(player));
		}
	}

	private IEnumerator GeoComputerActivate(Player player)
	{
		Messages.GET.Post("SETTING UP Geolocation Targets...");
		PlayerController.GET.allowInput = false;
		player.Interact();
		ChaseCamera.GET.SetParams(7f, 1f);
		yield return new WaitForSeconds(2f);
		player.DeInteract();
		Audio.Play("comp/sfx_UI_targetting_01", 0f, "default");
		yield return new WaitForSeconds(0.5f);
		ChaseCamera.GET.target = GO.Find("radar_on");
		ChaseCamera.GET.SetParams(8f, 1f);
		yield return new WaitForSeconds(2f);
		Audio.Play("comp/sfx_UI_targetting_computer_loop_02", 0f, "default");
		Shake.Stab(2f, 1f, 0f);
		yield return new WaitForSeconds(0.5f);
		ChaseCamera.GET.target = GO.Find("orbit");
		ChaseCamera.GET.SetParams(10f, 1f);
		yield return new WaitForSeconds(1f);
		// The background colour is saved here and put back near the end, so it is black only
		// during the earth shot.
		Color oldColor = ChaseCamera.GET.gameObject.camera.backgroundColor;
		ChaseCamera.GET.gameObject.camera.backgroundColor = Color.black;
		Audio.Play("comp/sfx_UI_targetting_02", 0f, "default");
		Messages.GET.Post("TARGET acquiring...");
		ChaseCamera.GET.target = GO.Find("earth_dead");
		// Smoothing stays off for the earth and crosshair shots and is switched back on only after
		// SetDefaults.
		ChaseCamera.GET.smoothing = false;
		ChaseCamera.GET.SetParams(4f, 1f);
		yield return new WaitForSeconds(0.7f);
		GameObject go = GO.Find("geocross");
		go.SetActive(true);
		iTween.MoveTo(go, iTween.Hash("position", new Vector3(0f, 0.5f, 0f), "time", 2.3f, "easetype", "easeOutBack", "islocal", true));
		// This wait matches the 2.3-second tween, so the confirmation follows the crosshair
		// settling.
		yield return new WaitForSeconds(2.3f);
		Messages.GET.Post("TARGETS confirmed!");
		Audio.Play("comp/sfx_UI_targetting_04", 0f, "default");
		Power.GET.TurnOnGeoTargeting();
		yield return new WaitForSeconds(2f);
		ChaseCamera.GET.gameObject.camera.backgroundColor = oldColor;
		ChaseCamera.GET.target = PlayerController.GET.player.gameObject;
		ChaseCamera.GET.SetParams(15f, 1f);
		GO.Find("geocross").SetActive(false);
		yield return new WaitForSeconds(0.01f);
		ChaseCamera.GET.SetDefaults();
		ChaseCamera.GET.smoothing = true;
		// Input is re-enabled as the last step, so the player cannot move while the camera is
		// away.
		PlayerController.GET.allowInput = true;
	}
}
