using UnityEngine;

public class AutomaticDoor : Trigger {
	public GameObject door;
	public GameObject red;
	public GameObject green;
	public float openY = 3.0f;
	public float time = 1f;
	float originalY;
	public string doorSoundPath = "door";
	public bool permanent;
	public bool permanentOpen;
	public bool requiresPower = true;

	public int requiresKeycardCode = -1;

	void Start() {
		originalY = door.transform.position.y;
		if (green != null)
			green.SetActive(false);

		if (door.rigidbody == null) {
			Rigidbody newBody = door.AddComponent<Rigidbody>();
			newBody.isKinematic = true;
			newBody.useGravity = false;
		}
	}

	public override void Activate (Player player) {
		if (permanent && permanentOpen) {
			return;
		}

		if (requiresPower && !Power.GET.powerOn) {
			Messages.GET.Post("MAIN POWER offline...");
			return;
		}

		if (requiresKeycardCode != -1) {
			if (!player.keycards.Contains(requiresKeycardCode)) {
				Audio.Play("Environment/sfx_env_acessdenied", 0, "powerup");
				if (requiresKeycardCode == 0) {
					Messages.GET.Post("<color=purple>MAINTENANCE SHAFT KEYCARD</color> required!");
				}
				if (requiresKeycardCode == 1) {
					Messages.GET.Post("<color=magenta>SKY ELEVATOR KEYCARD</color> required!");
				}
				if (requiresKeycardCode == 2) {
					Messages.GET.Post("<color=cyan>ATMOSPHERIC EXTRACTOR KEYCARD</color> required!");
				}
				return;
			}
			else {
				if (requiresKeycardCode == 0) {
					Messages.GET.Post("<color=purple>MAINTENANCE SHAFT KEYCARD</color> used!");
				}
				if (requiresKeycardCode == 1) {
					Messages.GET.Post("<color=magenta>SKY ELEVATOR KEYCARD</color> used!");
				}
				if (requiresKeycardCode == 2) {
					Messages.GET.Post("<color=cyan>ATMOSPHERIC EXTRACTOR KEYCARD</color> used!");
				}
			}
		}

		if (permanent) {
			permanentOpen = true;
		}

		if (red != null && green != null) {
			red.SetActive(false);
			green.SetActive(true);
		}

		Audio.Play("Environment/sfx_env_dooropen", 0f, "default");
		iTween.MoveTo(door, iTween.Hash(
			"position", new Vector3(door.transform.position.x, originalY + openY, door.transform.position.z), 
			"time", time, 
			"easetype", "easeInOutSine"
			));
	}

	public override void Deactivate (Player player) {
		if (!permanent) {
			if (requiresPower && !Power.GET.powerOn) {
				//no posting, we don't care, this door powers off the same way voltage does
				return;
			}

			if (requiresKeycardCode != -1) {
				if (!player.keycards.Contains(requiresKeycardCode)) {
					return;
				}
			}

			Audio.Play("Environment/sfx_env_doorclose", 0f, "default");
			iTween.MoveTo(door, iTween.Hash(
				"position", new Vector3(door.transform.position.x, originalY, door.transform.position.z), 
				"time", time, 
				"easetype", "easeInOutSine"
				));
		}
	}
}
