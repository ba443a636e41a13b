/*
 * A one-shot trigger that runs the water cutscene. It locks input and plays the player's
 * interaction, then moves the camera across the valve, pipe and weapon fill. Along the way it
 * starts pump particles and a long shake, calls Power.TurnOnWater and swaps the indicators. It
 * ends by restoring the camera and input.
 */
using UnityEngine;
using System.Collections;

public class Valve : Trigger {
	
	/// <summary>
	/// Set before the coroutine starts, so any later Activate does nothing.
	/// </summary>
	private bool activated;
		
	public override void Activate(Player player) {
		if (!activated) {
			activated = true;
			StartCoroutine(ValveActivate(player));
		}
	}
	
	/// <summary>
	/// The waits total 2 + 0.5 + 3 + 4 + 2 + 2 + 2 = 15.5 seconds of locked input.
	/// </summary>
	IEnumerator ValveActivate(Player player) {

		Messages.GET.Post("REDIRECTING Water Supply...");
		
		PlayerController.GET.allowInput = false;
		player.Interact();
		ChaseCamera.GET.SetParams(7f,1f);
		
		Audio.Play("Watervalve/sfx_cine_valveturn_01_times3");
		
		yield return new WaitForSeconds(2f);
		
		player.DeInteract();
		
		yield return new WaitForSeconds(0.5f);
		
		ChaseCamera.GET.target = GO.Find("water_valve_on");
		ChaseCamera.GET.SetParams(10f,1f);

		yield return new WaitForSeconds(3f);
		
		// Setting emissionRate to 10 starts the pump particles at ten per second.
		GO.Find("pump_particles").GetComponent<ParticleSystem>().emissionRate = 10;
		
		Audio.Play("Watervalve/sfx_cine_bubblemachine_loop");
		
		// Shakes 0.4 units on x and y for five seconds, overlapping the following camera moves.
		Shake.Stab(2f, 5f, 0f);
		
		yield return new WaitForSeconds(4f);
		
		ChaseCamera.GET.target = GO.Find("water_pipe_on");
		ChaseCamera.GET.SetParams(10f,1f);

		yield return new WaitForSeconds(2f);
		
		ChaseCamera.GET.target = GO.Find("weapon_water_fill");
		ChaseCamera.GET.SetParams(8f,1f);
		
		// The water flag is set four seconds before the cutscene ends, while input is still
		// locked.
		Power.GET.TurnOnWater();
		Audio.Play("Nitrogen/sfx_cine_switchthrow_full");
		
		yield return new WaitForSeconds(2f);
		
		GO.Find("water_red").SetActive(false);
		GO.Find("water_green").SetActive(true);
		
		yield return new WaitForSeconds(2f);
		
		// The camera returns to PlayerController's player, not to the player passed in.
		ChaseCamera.GET.target = PlayerController.GET.player.gameObject;
		ChaseCamera.GET.SetDefaults();

		PlayerController.GET.allowInput = true;
		
	}
}
