/*
 * Holds scene-wide progress: a flag for each system turned on, the ore counts and the elevator.
 * Start hides HUD icons, green indicators, beams and camera effects, then fades in the intro
 * music. If the player starts at x 8, Start also runs the Intro cutscene over a blackout. Other
 * scripts reach it through GET and set flags with the TurnOn methods. Music and blackout fades use
 * iTween.ValueTo, which calls the named Update method on this object with each interpolated value.
 */
using UnityEngine;
using System.Collections;

public class Power : MonoBehaviour {

	/// <summary>
	/// Assigned in Awake, so other scripts' Start methods can use it.
	/// </summary>
	public static Power GET;

	public bool powerOn = false;
	public bool waterOn = false;
	public bool nitrogenOn = false;
	public bool geoTargeted = false;
	
	/// <summary>
	/// Incremented by the Collect methods; PotashSupply needs potash to be at least 5.
	/// </summary>
	public int potash;
	public int phosphorite;
	
	public bool phosphorusOn = false;
	public bool potassiumOn = false;
	
	public GameObject elevator;
	
	void Awake() {
		GET = this;
	}

	// Use this for initialization
	void Start () {
		Screen.showCursor = false;
		GO.Find("earth_beam_container").SetActive(false);
		elevator.SetActive(false);
		// Volume is set to zero first, so the 2-second fade from 0 to 0.5 does not begin at the
		// clip's scene volume.
		GO.Find("music_intro").GetComponent<AudioSource>().volume = 0f;
		iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 0.5f, "time", 2f, "easetype", "linear", "onupdate", "UpdateMusicIntro"));
		// These stay hidden until the first ore of each kind is collected.
		GO.Find("potash_icon").SetActive(false);
		GO.Find("potash_text").SetActive(false);
		GO.Find("phosphorite_icon").SetActive(false);
		GO.Find("phosphorite_text").SetActive(false);
		
		GO.Find("water_green").SetActive(false);
		GO.Find("nitrogen_green").SetActive(false);
		GO.Find("potassium_green").SetActive(false);
		GO.Find("phosphorus_green").SetActive(false);
		
		GO.Find("big_beam").SetActive(false);
		GO.Find("nice_scenery").SetActive(false);
		
		GO.Find("keycard0_icon").SetActive(false);
		GO.Find("keycard1_icon").SetActive(false);
		GO.Find("keycard2_icon").SetActive(false);

		ChaseCamera.GET.gameObject.GetComponent<CC_Wiggle>().enabled = false;
		ChaseCamera.GET.gameObject.GetComponent<Bloom>().enabled = false;
		GO.Find("geocross").SetActive(false);
		
		// Only an exact starting x of 8 plays the intro; any other start position skips it.
		if (PlayerController.GET.player.transform.position.x == 8f) {
			// The screen is fully black before Intro begins, so nothing shows during Intro's first
			// 2-second wait.
			GO.Find("blackout").GetComponent<CanvasGroup>().alpha = 1f;
			StartCoroutine(Intro());
		}
	}
	
	/// <summary>
	/// A coroutine that must be started with StartCoroutine. The fade lasts 0.5 s, and the 4-second
	/// wait comes before Destroy.
	/// </summary>
	public IEnumerator StopIntroMusic() {
		iTween.ValueTo(gameObject, iTween.Hash("from", 0.5f, "to", 0f, "time", 0.5f, "easetype", "linear", "onupdate", "UpdateMusicIntro"));
		yield return new WaitForSeconds(4f);
		Destroy(GO.Find("music_intro"));
	}
	
	public void StartPowerMusic() {
		// Prefabs.Fetch returns a fresh instance named music_power, which is the name
		// UpdateMusicPower looks up; it is placed under the audio object.
		GameObject musicPower = Prefabs.Fetch("music_power");
		musicPower.transform.parent = GO.Find("audio").transform;
		// Fades up to 0.4, the level that StopPowerMusic fades down from.
		iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 0.4f, "time", 0.5f, "easetype", "linear", "onupdate", "UpdateMusicPower"));	
	}

	public IEnumerator StopPowerMusic() {
		iTween.ValueTo(gameObject, iTween.Hash("from", 0.4f, "to", 0f, "time", 0.5f, "easetype", "linear", "onupdate", "UpdateMusicPower"));
		yield return new WaitForSeconds(4f);
		Destroy(GO.Find("music_power"));
	}
	
	public void TurnOn() {
		powerOn = true;
	}
	
	public void TurnOnElevator() {
		elevator.SetActive(true);
	}
	
	public void TurnOnWater() {
		waterOn = true;
	}
	
	public void TurnOnNitrogen() {
		nitrogenOn = true;
	}
	
	public void TurnOnGeoTargeting() {
		geoTargeted = true;
	}
	
	public void TurnOnPotassium() {
		potassiumOn = true;
	}
	
	public void TurnOnPhosphorus() {
		phosphorusOn = true;
	}
	
	/// <summary>
	/// Timeline: a 2-second wait, then a 3-second fade from black inside a 6-second wait. Three
	/// radio lines follow, each shown on black for 4, 4 and 6 s and followed by 5, 5 and 3 s of
	/// gameplay view. Then two control hints are posted, about 35 seconds in.
	/// </summary>
	IEnumerator Intro() {
		yield return new WaitForSeconds(2f);
		
		// The tween runs on its own, so the next 6-second wait covers its 3 seconds with time to
		// spare.
		iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 3f, "easetype", "linear", "onupdate", "UpdateBlackout"));
		
		yield return new WaitForSeconds(6f);
		
		Audio.Play("Environment/sfx_env_radiostatic_trunc_02");
		
		GO.Find("blackout").GetComponent<CanvasGroup>().alpha = 1f;
		GO.Find("intro_text").GetComponent<UnityEngine.UI.Text>().text = "Professor Janus, you must activate the weapon as quickly as you can.";
		
		yield return new WaitForSeconds(4f);
		
		GO.Find("blackout").GetComponent<CanvasGroup>().alpha = 0f;
		GO.Find("intro_text").GetComponent<UnityEngine.UI.Text>().text = string.Empty;
		
		yield return new WaitForSeconds(5f);
		
		GO.Find("blackout").GetComponent<CanvasGroup>().alpha = 1f;
		Audio.Play("Environment/sfx_env_radiostatic_trunc_03");
		GO.Find("intro_text").GetComponent<UnityEngine.UI.Text>().text = "We've lost the war. This is it. Our last hope for the human race.";

		yield return new WaitForSeconds(4f);
		
		GO.Find("blackout").GetComponent<CanvasGroup>().alpha = 0f;
		GO.Find("intro_text").GetComponent<UnityEngine.UI.Text>().text = string.Empty;
		
		yield return new WaitForSeconds(5f);
		
		GO.Find("blackout").GetComponent<CanvasGroup>().alpha = 1f;
		Audio.Play("Environment/sfx_env_radiostatic_trunc");
		GO.Find("intro_text").GetComponent<UnityEngine.UI.Text>().text = "We're all relying on you. Do what must be done.\nThis will be our last transmission. Over and out.";

		yield return new WaitForSeconds(6f);
		
		GO.Find("blackout").GetComponent<CanvasGroup>().alpha = 0f;
		GO.Find("intro_text").GetComponent<UnityEngine.UI.Text>().text = string.Empty;
		
		yield return new WaitForSeconds(3f);
		
		Messages.GET.Post("[Arrow Keys] or (D-Pad) to walk");
		Messages.GET.Post("[Z] or <color=green>(A)</color> to jump");
		
	}
	
	/// <summary>
	/// Called by iTween with each interpolated alpha value from Intro's fade.
	/// </summary>
	void UpdateBlackout(float alpha) {
		GO.Find("blackout").GetComponent<CanvasGroup>().alpha = alpha;
	}
	
	void UpdateMusicIntro(float volume) {
		GO.Find("music_intro").GetComponent<AudioSource>().volume = volume;
	}

	void UpdateMusicPower(float volume) {
		GO.Find("music_power").GetComponent<AudioSource>().volume = volume;
	}
	
	/// <summary>
	/// Each pickup shows the HUD and writes the count over five; the third pickup, for example,
	/// displays 3/5.
	/// </summary>
	public void CollectPotash() {
		Messages.GET.Post("<color=red>POTASSIUM ORE</color> found!");
		GO.Find("potash_icon").SetActive(true);
		GO.Find("potash_text").SetActive(true);
		potash++;
		GO.Find("potash_text").GetComponent<UnityEngine.UI.Text>().text = potash + "/5";
	}
	
	public void CollectPhosphorite() {
		Messages.GET.Post("<color=yellow>PHOSPHORITE ORE</color> found!");
		GO.Find("phosphorite_icon").SetActive(true);
		GO.Find("phosphorite_text").SetActive(true);
		phosphorite++;	
		GO.Find("phosphorite_text").GetComponent<UnityEngine.UI.Text>().text = phosphorite + "/5";	
	}
	
	void UpdateUI() {
		
	}

}
