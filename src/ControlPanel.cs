/*
 * Runs the finale from a launch console. Activate refuses with a denial sound and message until
 * Power reports water, nitrogen, potassium, phosphorus and the geolocation target as set. It
 * checks them in that order and reports only the first one missing. Once all pass, it stops the
 * power music, hides the three keycard icons and starts a coroutine. That coroutine locks input
 * and drives a timed cinematic through ChaseCamera targets, iTween moves, camera shakes and scene
 * objects found by name, ending with credits, a scenery swap and fades.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ControlPanel : Trigger {
	public GameObject leftDoor;
	public GameObject rightDoor;
	public GameObject weapon;
	/// <summary>
	/// Set once the checks pass; it then skips the checks and blocks any second start of the
	/// sequence.
	/// </summary>
	bool activated;

	public override void Activate (Player player) {
		if (!activated) {
			if (!Power.GET.waterOn) {
				Audio.Play("Environment/sfx_env_acessdenied", 0, "powerup");
				Messages.GET.Post("LAUNCH FAILED! Water supply missing.");
				return;
			}

			if (!Power.GET.nitrogenOn) {
				Audio.Play("Environment/sfx_env_acessdenied", 0, "powerup");
				Messages.GET.Post("LAUNCH FAILED! Nitrogen supply missing.");
				return;
			}

			if (!Power.GET.potassiumOn) {
				Audio.Play("Environment/sfx_env_acessdenied", 0, "powerup");
				Messages.GET.Post("LAUNCH FAILED! Potassium supply missing.");
				return;
			}

			if (!Power.GET.phosphorusOn) {
				Audio.Play("Environment/sfx_env_acessdenied", 0, "powerup");
				Messages.GET.Post("LAUNCH FAILED! Phosphorus supply missing.");
				return;
			}

			if (!Power.GET.geoTargeted) {
				Audio.Play("Environment/sfx_env_acessdenied", 0, "powerup");
				Messages.GET.Post("LAUNCH FAILED! Geolocation target not set!");
				return;
			}
		}

		if (!activated) {
			activated = true;
			Messages.GET.Post("LAUNCHING Terraforming Sequence...");
			StartCoroutine(Power.GET.StopPowerMusic());
			StartCoroutine(ControlPanelActivate(player));
			GO.Find("keycard0_icon").SetActive(false);
			GO.Find("keycard1_icon").SetActive(false);
			GO.Find("keycard2_icon").SetActive(false);
		}
	}

	/// <summary>
	/// Every step waits a fixed time; the waits add up to about 81.4 seconds, so changing one delay
	/// shifts every later step.
	/// </summary>
	System.Collections.IEnumerator ControlPanelActivate (Player player) {
		// Nothing in this coroutine turns input back on.
		PlayerController.GET.allowInput = false;
		player.Interact();
		ChaseCamera.GET.SetParams(7f, 1f);

		yield return new WaitForSeconds(2f);

		player.DeInteract();
		Audio.Play("comp/sfx_UI_targetting_01", 0f, "default");
		yield return new WaitForSeconds(0.5f);

		ChaseCamera.GET.target = GO.Find("silo_door_open");
		ChaseCamera.GET.SetParams(10f, 1f);

		yield return new WaitForSeconds(2.75f);
		Shake.Stab(0.1f, 8f , 0f);
		yield return new WaitForSeconds(0.1f);

		GameObject weaponMusic = Prefabs.Fetch("music_weapon");
		// weaponMusic is kept in a local so it can be destroyed at the very end, after the calm
		// music has started.
		weaponMusic.transform.parent = GO.Find("audio").transform;

		// Without "islocal" these x values are world positions; the doors take 8 s, matching the
		// 8-second wait after them.
		iTween.MoveTo(leftDoor, iTween.Hash(
			"x", -6f,
			"time", 8f,
			"easetype", "linear"
			));

		iTween.MoveTo(rightDoor, iTween.Hash(
			"x", 6f,
			"time", 8f,
			"easetype", "linear"
			));

		yield return new WaitForSeconds(8f);
		Shake.Stab(1f, 0.5f, 0f);
		yield return new WaitForSeconds(0.5f);

		ChaseCamera.GET.target = GO.Find("weapon_rise");
		ChaseCamera.GET.SetParams(10f, 5f);

		yield return new WaitForSeconds(7.5f);

		Shake.Stab(2f, 18f, 0f);

		ChaseCamera.GET.target = GO.Find("silo_door_open_2");
		ChaseCamera.GET.SetParams(15f, 10f);

		// The weapon moves to local y = -25 over 16 s, matching the 16-second wait that follows.
		iTween.MoveTo(weapon, iTween.Hash(
			"y", -25f,
			"time", 16f,
			"islocal", true,
			"easetype", "linear"
			));

		yield return new WaitForSeconds(16f);

		ChaseCamera.GET.SetParams(20f, 10f);

		ChaseCamera.GET.target = GO.Find("weapon_shoot");

		Shake.Stab(3f, 10f, 0f);

		GO.Find("big_beam").SetActive(true);
		GO.Find("seed_particles").GetComponent<ParticleSystem>().Play();

		// Bloom stays on through the beam shots; its lens flare is zeroed later and it is disabled
		// before the credits.
		ChaseCamera.GET.gameObject.GetComponent<Bloom>().enabled = true;

		yield return new WaitForSeconds(8f);
		Shake.Stab(0.25f, 4f, 0f);

		GO.Find("earth_beam_container").SetActive(true);

		ChaseCamera.GET.gameObject.camera.backgroundColor = Color.black;

		ChaseCamera.GET.target = GO.Find("earth_dead");
		// Smoothing stays off until after the jump back to the scenery targets.
		ChaseCamera.GET.smoothing = false;

		ChaseCamera.GET.SetParams(4f, 1f);

		GO.Find("seed_particles_2").GetComponent<ParticleSystem>().Play();

		yield return new WaitForSeconds(4f);

		ChaseCamera.GET.gameObject.GetComponent<Bloom>().lensflareIntensity = 0f;
		Shake.Stab(2f, 1f, 0f);
		GO.Find("seed_explosion_particles").GetComponent<ParticleSystem>().Play();

		ChaseCamera.GET.target = GO.Find("earth_alive");

		yield return new WaitForSeconds(1f);
		Shake.Stab(0.25f, 3f, 0f);

		yield return new WaitForSeconds(3f);

		ChaseCamera.GET.gameObject.GetComponent<Bloom>().enabled = false;
		ChaseCamera.GET.target = GO.Find("credits");
		// Each credits card shows for 2 s and the last for 4 s; then the text clears and the
		// blackout goes fully opaque, hiding the scenery swap below.
		GO.Find("credits_roll").GetComponent<UnityEngine.UI.Text>().text = "<size=100>NUCLEAR AUTUMN</size>";

		yield return new WaitForSeconds(2f);
		GO.Find("credits_roll").GetComponent<UnityEngine.UI.Text>().text = "<size=60>[ MUSIC AND SOUND ]</size>\n<size=80>SAM REEVE</size>";

		yield return new WaitForSeconds(2f);
		GO.Find("credits_roll").GetComponent<UnityEngine.UI.Text>().text = "<size=60>[ ART ]</size>\n<size=80>LEE MORROW</size>";

		yield return new WaitForSeconds(2f);
		GO.Find("credits_roll").GetComponent<UnityEngine.UI.Text>().text = "<size=60>[ CODE AND DESIGN ]</size>\n<size=80>KAI BRENT</size>";

		yield return new WaitForSeconds(2f);
		GO.Find("credits_roll").GetComponent<UnityEngine.UI.Text>().text = "<size=60>A LUDUM DARE #32 JAM ENTRY</size>";
		
		yield return new WaitForSeconds(2f);
		GO.Find("credits_roll").GetComponent<UnityEngine.UI.Text>().text = "<size=60>CREATED IN 72 HOURS</size>";

		yield return new WaitForSeconds(2f);
		GO.Find("credits_roll").GetComponent<UnityEngine.UI.Text>().text = "<size=60>THANK YOU FOR PLAYING!</size>";

		yield return new WaitForSeconds(4f);
		GO.Find("credits_roll").GetComponent<UnityEngine.UI.Text>().text = "";
		GO.Find("blackout").GetComponent<CanvasGroup>().alpha = 1f;

		yield return new WaitForSeconds(4f);

		ChaseCamera.GET.camera.backgroundColor = ChaseCamera.GET.niceSky; 

		ChaseCamera.GET.smoothing = false;
		ChaseCamera.GET.target = GO.Find("scenery_1");
		ChaseCamera.GET.SetParams(12f, 6f);

		// This wait lasts at least one frame, so the camera is updated with smoothing off at
		// scenery_1 before smoothing returns and the target switches to scenery_2.
		yield return new WaitForSeconds(0.01f);

		ChaseCamera.GET.smoothing = true;
		ChaseCamera.GET.target = GO.Find("scenery_2");


		GO.Find("nice_scenery").SetActive(true);
		GO.Find("nasty_scenery").SetActive(false);

		// iTween calls UpdateBlackout by name with each value from 1 to 0 over 6 s, so renaming
		// that method stops the fade without an error at compile time.
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", 1f,
			"to", 0f,
			"time", 6f,
			"easetype", "linear",
			"onupdate", "UpdateBlackout"
			));

		GameObject niceMusic = Prefabs.Fetch("music_nice");
		niceMusic.transform.parent = GO.Find("audio").transform;

		yield return new WaitForSeconds(8f);

		// Eight seconds after the scenery fade starts, the twitter group fades in over 1 s through
		// UpdateTwitter, and the weapon music is then removed.
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", 0f,
			"to", 1f,
			"time", 1f,
			"easetype", "linear",
			"onupdate", "UpdateTwitter"
			));

		GameObject.Destroy(weaponMusic);

	}

	/// <summary>
	/// Both callbacks look up their object by name on every iTween update.
	/// </summary>
	void UpdateBlackout (float alpha) {
		GO.Find("blackout").GetComponent<CanvasGroup>().alpha = alpha;
	}

	void UpdateTwitter (float alpha) {
		GO.Find("twitter").GetComponent<CanvasGroup>().alpha = alpha;
	}

}
