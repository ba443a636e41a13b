/*
 * Runs the one-time power-restore cutscene for the main lever. It locks input, swaps the intro
 * music for the power music and flips the lever model. It then fires the power beam, turns on
 * power and the elevator in Power, and pans the camera across the newly powered objects. Finally
 * it lights the main door green and gives control back. Start hides the on model, so only the off
 * model shows until the flick.
 */
using System;
using System.Collections;
using UnityEngine;

public class Lever : Trigger
{
	public GameObject leverOff;

	public GameObject leverOn;

	private bool activated;

	private void Start()
	{
		leverOn.SetActive(false);
	}

	public override void Activate(Player player)
	{
		if (!activated)
		{
			// Setting the flag first means the message and coroutine fire once, even if Activate
			// is called again mid-sequence.
			activated = true;
			StartCoroutine(LeverActivate(player));
			Messages.GET.Post("REBOOTING Power Supply...");
		}
	}

	private IEnumerator LeverActivate(Player player)
	{
		PlayerController.GET.allowInput = false;
		player.Interact();
		ChaseCamera.GET.SetParams(7f, 1f);
		// The music stop runs as its own coroutine alongside this one, and the power music starts
		// 0.5 seconds later.
		StartCoroutine(Power.GET.StopIntroMusic());
		yield return new WaitForSeconds(0.5f);
		Power.GET.StartPowerMusic();
		yield return new WaitForSeconds(1.5f);
		Audio.Play("Environment/sfx_env_leverflick", 0f, "default");
		leverOff.SetActive(false);
		leverOn.SetActive(true);
		Shake.Stab(1f, 0.1f, 0f);
		player.DeInteract();
		yield return new WaitForSeconds(0.5f);
		ChaseCamera.GET.target = GO.Find("transformer_power_on");
		ChaseCamera.GET.SetParams(6f, 1f);
		yield return new WaitForSeconds(1f);
		GO.Find("power_beam").GetComponent<PowerBeam>().Go();
		Audio.Play("comp/sfx_UI_risefall", 0f, "default");
		Shake.Stab(2f, 2f, 0f);
		yield return new WaitForSeconds(2f);
		ChaseCamera.GET.target = GO.Find("sky_elevator_power_on");
		ChaseCamera.GET.SetParams(15f, 0.75f);
		yield return new WaitForSeconds(2f);
		Audio.Play("Environment/sfx_env_skyelevator_activate", 0f, "default");
		Shake.Stab(2f, 1f, 0f);
		// Power and the elevator are switched on together here. The main door's lights are changed
		// separately below by swapping red for green on its AutomaticDoor.
		Power.GET.TurnOn();
		Power.GET.TurnOnElevator();
		yield return new WaitForSeconds(1f);
		ChaseCamera.GET.target = GO.Find("residents_lift_power_on");
		ChaseCamera.GET.SetParams(10f, 0.75f);
		yield return new WaitForSeconds(2.5f);
		ChaseCamera.GET.target = GO.Find("main_door_power_on");
		ChaseCamera.GET.SetParams(10f, 0.66f);
		yield return new WaitForSeconds(1.5f);
		GO.Find("main_door").GetComponent<AutomaticDoor>().red.SetActive(false);
		GO.Find("main_door").GetComponent<AutomaticDoor>().green.SetActive(true);
		Audio.Play("comp/sfx_UI_targetting_03", 0f, "powerup");
		Shake.Stab(1f, 0.25f, 0f);
		yield return new WaitForSeconds(1.5f);
		ChaseCamera.GET.target = PlayerController.GET.player.gameObject;
		ChaseCamera.GET.SetDefaults();
		PlayerController.GET.allowInput = true;
	}
}
