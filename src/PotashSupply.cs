/*
 * A one-shot trigger that runs a cutscene once Power shows at least five potash. The cutscene
 * locks input and plays the player's interaction, then moves the camera across two named points.
 * It then flips the red indicator to green, calls Power.TurnOnPotassium, and restores the camera
 * and input.
 */
using UnityEngine;
using System.Collections;

public class PotashSupply : Trigger {
	/// <summary>
	/// Set before the coroutine starts, so entering the trigger again during or after the cutscene
	/// does nothing.
	/// </summary>
	private bool activated;
	
	public override void Activate(Player player) {
		// The potash check applies only before activation; once activated, the method falls
		// through both branches without effect.
		if (!activated && Power.GET.potash < 5) {
			Audio.Play("Environment/sfx_env_acessdenied", 0f, "powerup");
			Messages.GET.Post("SUPPLY FAILED! Requires 5 <color=red>Potassium Ore</color> to activate.");
			return;
		}
		
		if (!activated) {
			activated = true;
			StartCoroutine(PotashActivate(player));
		}
	}

	/// <summary>
	/// The waits total 2 + 0.5 + 2 + 2 + 2 = 8.5 seconds of locked input.
	/// </summary>
	IEnumerator PotashActivate(Player player) {
		Audio.Play("Nitrogen/sfx_cine_extractorthing_loop");
		
		Messages.GET.Post("DEPOSITING Potassium Ore...");
		
		PlayerController.GET.allowInput = false;
		player.Interact();
		ChaseCamera.GET.SetParams(7f,1f);
		
		yield return new WaitForSeconds(2f);

		// Hides the potash HUD that Power.CollectPotash showed.
		GO.Find("potash_icon").SetActive(false);
		GO.Find("potash_text").SetActive(false);
		
		player.DeInteract();
		
		yield return new WaitForSeconds(0.5f);
		
		ChaseCamera.GET.target = GO.Find("weapon_potash_fill");
		ChaseCamera.GET.SetParams(10f,1f);

		yield return new WaitForSeconds(2f);		
		ChaseCamera.GET.target = GO.Find("weapon_potash_fill2");
		ChaseCamera.GET.SetParams(8f,1f);
		Audio.Play("Nitrogen/sfx_cine_switchthrow_full");

		yield return new WaitForSeconds(2f);
		
		GO.Find("potassium_red").SetActive(false);
		GO.Find("potassium_green").SetActive(true);
		
		yield return new WaitForSeconds(2f);
		
		Power.GET.TurnOnPotassium();
		
		// The camera returns to PlayerController's player, not to the player passed in.
		ChaseCamera.GET.target = PlayerController.GET.player.gameObject;
		ChaseCamera.GET.SetDefaults();

		PlayerController.GET.allowInput = true;
	}

}
