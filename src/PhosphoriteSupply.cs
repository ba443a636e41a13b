/*
 * A one-time phosphorite deposit station. It refuses with a sound and a message until Power holds
 * at least 5 phosphorite. Once it has enough, it plays a cutscene that hides the phosphorite icon
 * and text objects, tours the weapon fill and turns the phosphorus indicator green, then enables
 * phosphorus in Power.
 */
using System;
using System.Collections;
using UnityEngine;

public class PhosphoriteSupply : Trigger
{
	private bool activated;

	public override void Activate(Player player)
	{
		// The count is checked only before activation, and afterwards both branches fail, so
		// nothing happens. For example, with 4 ore the refusal plays, and with 5 the sequence
		// starts.
		if (!activated && Power.GET.phosphorite < 5)
		{
			Audio.Play("Environment/sfx_env_acessdenied", 0f, "powerup");
			Messages.GET.Post("SUPPLY FAILED! Requires 5 <color=yellow>Phosphorite Ore</color> to activate.");
		}
		else if (!activated)
		{
			activated = true;
			StartCoroutine(PhosphoriteActivate(player));
		}
	}

	private IEnumerator PhosphoriteActivate(Player player)
	{
		Audio.Play("Nitrogen/sfx_cine_extractorthing_loop", 0f, "default");
		Messages.GET.Post("DEPOSITING Phosphorite Ore...");
		PlayerController.GET.allowInput = false;
		player.Interact();
		ChaseCamera.GET.SetParams(7f, 1f);
		yield return new WaitForSeconds(2f);
		player.DeInteract();
		GO.Find("phosphorite_icon").SetActive(false);
		GO.Find("phosphorite_text").SetActive(false);
		yield return new WaitForSeconds(0.5f);
		ChaseCamera.GET.target = GO.Find("weapon_phosphorite_fill");
		ChaseCamera.GET.SetParams(10f, 1f);
		yield return new WaitForSeconds(2f);
		ChaseCamera.GET.target = GO.Find("weapon_phosphorite_fill2");
		ChaseCamera.GET.SetParams(8f, 1f);
		Audio.Play("Nitrogen/sfx_cine_switchthrow_full", 0f, "default");
		yield return new WaitForSeconds(2f);
		GO.Find("phosphorus_red").SetActive(false);
		GO.Find("phosphorus_green").SetActive(true);
		yield return new WaitForSeconds(2f);
		// Phosphorus is enabled in Power only after the indicator has turned green.
		Power.GET.TurnOnPhosphorus();
		ChaseCamera.GET.target = PlayerController.GET.player.gameObject;
		ChaseCamera.GET.SetDefaults();
		PlayerController.GET.allowInput = true;
	}
}
