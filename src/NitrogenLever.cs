/*
 * Plays a one-time nitrogen-extraction cutscene. After the lever flick, the camera tours the
 * tower, tank, pipe and weapon fill while nitrogen is turned on in Power. It then swaps the
 * nitrogen indicator from red to green and gives control back. A flag ensures it runs once per
 * instance.
 */
using System;
using System.Collections;
using UnityEngine;

public class NitrogenLever : Trigger
{
	public GameObject leverOff;

	public GameObject leverOn;

	private bool activated;

	private void Start()
	{
		// Only the off model is visible until the flick swaps the two.
		leverOn.SetActive(false);
	}

	public override void Activate(Player player)
	{
		if (!activated)
		{
			activated = true;
			StartCoroutine(LeverActivate(player));
		}
	}

	private IEnumerator LeverActivate(Player player)
	{
		Messages.GET.Post("EXTRACTING Atmospheric Nitrogen...");
		PlayerController.GET.allowInput = false;
		player.Interact();
		ChaseCamera.GET.SetParams(7f, 1f);
		yield return new WaitForSeconds(2f);
		Audio.Play("Environment/sfx_env_leverflick", 0f, "default");
		leverOff.SetActive(false);
		leverOn.SetActive(true);
		Shake.Stab(1f, 0.1f, 0f);
		player.DeInteract();
		yield return new WaitForSeconds(0.5f);
		ChaseCamera.GET.target = GO.Find("nitrogen_tower_on");
		ChaseCamera.GET.SetParams(12f, 1f);
		yield return new WaitForSeconds(2f);
		// The camera's CC_Wiggle component is enabled only during the 3.5-second tower shot and is
		// disabled before the next target.
		ChaseCamera.GET.gameObject.GetComponent<CC_Wiggle>().enabled = true;
		Audio.Play("comp/sfx_UI_risefall", 0f, "default");
		Audio.Play("Nitrogen/sfx_cine_extractorthing_loop", 0f, "default");
		Shake.Stab(2f, 5f, 0f);
		yield return new WaitForSeconds(3.5f);
		ChaseCamera.GET.gameObject.GetComponent<CC_Wiggle>().enabled = false;
		ChaseCamera.GET.target = GO.Find("nitrogen_tank_on");
		ChaseCamera.GET.SetParams(8f, 1f);
		yield return new WaitForSeconds(2f);
		ChaseCamera.GET.target = GO.Find("nitrogen_pipe_on");
		ChaseCamera.GET.SetParams(10f, 1f);
		yield return new WaitForSeconds(2f);
		ChaseCamera.GET.target = GO.Find("weapon_nitrogen_fill");
		ChaseCamera.GET.SetParams(8f, 1f);
		// Nitrogen is turned on in Power two seconds before the indicator lights change, and input
		// returns two seconds after that.
		Power.GET.TurnOnNitrogen();
		Audio.Play("Nitrogen/sfx_cine_switchthrow_full", 0f, "default");
		yield return new WaitForSeconds(2f);
		GO.Find("nitrogen_red").SetActive(false);
		GO.Find("nitrogen_green").SetActive(true);
		yield return new WaitForSeconds(2f);
		ChaseCamera.GET.target = PlayerController.GET.player.gameObject;
		ChaseCamera.GET.SetDefaults();
		PlayerController.GET.allowInput = true;
	}
}
