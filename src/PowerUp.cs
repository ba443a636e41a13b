/*
 * A pickup trigger that grants every ability flagged in the inspector. The checks are independent,
 * so one pickup can grant several abilities. Shoot, scuba and jetpack swap the player's visible
 * sprite and animator, and keycard codes 0 to 2 light a HUD icon. After granting, it plays the
 * pickup sound and destroys its own object.
 */
using UnityEngine;

public class PowerUp : Trigger {

	public bool shoot;
	public bool gloves;
	public bool shoes;
	public bool scuba;
	public bool jetpack;
	/// <summary>
	/// -1 means no keycard.
	/// </summary>
	public int keycardCode = -1;
	private string powerUpSoundPath = "Environment/sfx_env_pickup_trunc";
	
	public override void Activate(Player player) {
		if (shoot) {
			player.abilityShoot = true;
			Messages.GET.Post("<color=red>ORE EXTRACTOR GUN</color> found!");
			Messages.GET.Post("[C] or <color=blue>(X)</color> to shoot");
			// Hides the old sprite, shows the new one and rebinds the animator to it. If several
			// sprite flags are set, the last one checked, jetpack, wins.
			player.currentSprite.SetActive(false);
			player.currentSprite = player.gun;
			player.currentSprite.SetActive(true);
			player.animator = player.currentSprite.GetComponent<Animator>();
		}
		
		if (gloves) {
			player.abilitySlide = true;
			// Gloves grant two abilities at once.
			player.abilityWallJump = true;
			Messages.GET.Post("<color=green>MAINTENANCE GLOVES</color> found!");
			Messages.GET.Post("Push against to climb or jump off walls");
		}
		
		if (shoes) {
			player.abilityDash = true;
			Messages.GET.Post("<color=blue>PROPELLED BOOTS</color> found!");
			Messages.GET.Post("[X] or (LB) to dash");
		}
		
		if (scuba) {
			player.abilitySwim = true;
			Messages.GET.Post("<color=yellow>SCUBA GEAR</color> found!");
			Messages.GET.Post("[Z] or <color=green>(A)</color> to swim to the surface");
			player.currentSprite.SetActive(false);
			player.currentSprite = player.scuba;
			player.currentSprite.SetActive(true);
			player.animator = player.currentSprite.GetComponent<Animator>();
		}

		if (jetpack) {
			player.abilityFly = true;
			Messages.GET.Post("<color=yellow>EXPERIMENTAL PROPULSION PACK</color> found!");
			Messages.GET.Post("[V] or <color=red>(B)</color> to fly!");
			player.currentSprite.SetActive(false);
			player.currentSprite = player.jet;
			player.currentSprite.SetActive(true);
			player.animator = player.currentSprite.GetComponent<Animator>();
		}
		
		if (keycardCode != -1) {
			// Any code other than -1 is added to keycards, but only 0, 1 and 2 show an icon and a
			// message.
			player.keycards.Add(keycardCode);
			
			if (keycardCode == 0) {
				GO.Find("keycard0_icon").SetActive(true);
				Messages.GET.Post("<color=purple>MAINTENANCE SHAFT KEYCARD</color> found!");
			}
			
			if (keycardCode == 1) {
				GO.Find("keycard1_icon").SetActive(true);
				Messages.GET.Post("<color=magenta>SKY ELEVATOR KEYCARD</color> found!");
			}
			
			if (keycardCode == 2) {
				GO.Find("keycard2_icon").SetActive(true);
				Messages.GET.Post("<color=cyan>ATMOSPHERIC EXTRACTOR KEYCARD</color> found!");
			}
		}
		
		Audio.Play(powerUpSoundPath, 0f, "powerup");
		Destroy(gameObject);
	}

}
