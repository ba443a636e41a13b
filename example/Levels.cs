/*
 * The host's levels, built as the scenes would hold them: Splash, and Main with its singletons, the
 * objects the scripts find by name, and the layout of the README (a floor whose top is y = 0 from
 * x = 0 to 150). Also registers the prefabs and a blank clip for each sound the scripts play.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Levels {
	static readonly string[] sounds = {
		"step", "jump", "dash", "shoot", "land", "explosion", "Environment/sfx_env_pickup_trunc",
		"Environment/sfx_env_acessdenied", "Environment/sfx_env_doorclose", "Environment/sfx_env_dooropen",
		"Environment/sfx_env_leverflick", "Environment/sfx_env_radiostatic_trunc", "Environment/sfx_env_radiostatic_trunc_02",
		"Environment/sfx_env_radiostatic_trunc_03", "Environment/sfx_env_skyelevator_activate",
		"Nitrogen/sfx_cine_extractorthing_loop", "Nitrogen/sfx_cine_switchthrow_full", "Player/sfx_player_enterwater",
		"Watervalve/sfx_cine_bubblemachine_loop", "Watervalve/sfx_cine_valveturn_01_times3", "comp/sfx_UI_risefall",
		"comp/sfx_UI_targetting_01", "comp/sfx_UI_targetting_02", "comp/sfx_UI_targetting_03", "comp/sfx_UI_targetting_04",
		"comp/sfx_UI_targetting_computer_loop_02"
	};

	public static void Register() {
		Engine.levels["Splash"] = BuildSplash;
		Engine.levels["Main"] = BuildMain;
		foreach (string side in new[] { "left", "right" }) {
			GameObject bullet = Make("bullet_" + side);
			bullet.AddComponent<Bullet>().bulletWidth = 0.2f;
			Resources.Add("Prefabs/bullet_" + side, bullet);
		}
		foreach (string name in new[] { "explode_particles", "bullet_hit_particles", "water_particles", "blood_particles" }) {
			GameObject particles = Make(name);
			particles.AddComponent<ParticleSystem>();
			Resources.Add("Prefabs/" + name, particles);
		}
		foreach (string name in new[] { "music_power", "music_weapon", "music_nice" })
			Resources.Add("Prefabs/" + name, Music(name));
		foreach (string path in sounds)
			Resources.Add("Audio/Sounds/" + path, new AudioClip { name = path });
	}

	static GameObject Make(string name, float x = 0f, float y = 0f, GameObject parent = null) {
		GameObject o = new GameObject(name);
		o.transform.parent = parent == null ? null : parent.transform;
		o.transform.localPosition = new Vector3(x, y, 0f);
		return o;
	}

	static GameObject Box(string name, float x, float y, float width, float height, int layer = Layers.SOLID, GameObject parent = null) {
		GameObject o = Make(name, x, y, parent);
		o.layer = layer;
		o.AddComponent<BoxCollider>().size = new Vector3(width, height, 1f);
		return o;
	}

	// A trigger box (layer 9) standing on the floor at x, or at height y.
	static T Trigger<T>(string name, float x, float width = 2f, float y = 1f) where T : Trigger, new() {
		return Box(name, x, y, width, width, Layers.TRIGGER).AddComponent<T>();
	}

	static Text Text(string name, GameObject parent, string text = "") {
		Text t = Make(name, 0f, 0f, parent).AddComponent<Text>();
		t.text = text;
		return t;
	}

	static GameObject Music(string name) {
		GameObject music = Make(name);
		music.AddComponent<AudioSource>().clip = new AudioClip { name = name };
		music.AddComponent<AudioLowPassFilter>().cutoffFrequency = 22000f;
		return music;
	}

	static T With<T>(string name, GameObject parent) where T : Component, new() {
		return Make(name, 0f, 0f, parent).AddComponent<T>();
	}

	static void BuildSplash() {
		Make("GO").AddComponent<GO>();
		GameObject ui = Make("ui");
		Text("splash_text", ui);
		Text("start_text", Make("title_group", 0f, 0f, ui), "PRESS [Z] TO START");
		Make("music").AddComponent<AudioSource>().clip = new AudioClip { name = "music_title" };
		Make("splash").AddComponent<SplashSequence>();
	}

	static void BuildMain() {
		Make("GO").AddComponent<GO>();
		Make("prefabs").AddComponent<Prefabs>();
		Make("messages").AddComponent<Messages>();
		Make("bullets");

		GameObject audio = Make("audio");
		audio.AddComponent<Audio>();
		foreach (string group in new[] { "default", "powerup", "step", "jump", "dash", "land" })
			audio.AddComponent<AudioGroup>().groupName = group;
		Music("music_intro").transform.parent = audio.transform;

		// The player, its sprites, sounds and particles.
		GameObject body = Box("player", 8f, 0f, 0.8f, 1f, Layers.PLAYER);
		body.GetComponent<BoxCollider>().center = new Vector3(0f, 0.5f, 0f);
		Player player = body.AddComponent<Player>();
		player.activateTriggers = player.affectedByGravity = player.abilityRun = player.abilityJump = true;
		player.abilitySprint = player.abilityDrift = player.abilityClimb = player.abilityPush = true;
		player.landSoundPath = "land";
		player.currentSprite = With<Animator>("sprite", body).gameObject;
		player.animator = player.currentSprite.GetComponent<Animator>();
		player.gun = With<Animator>("sprite_gun", body).gameObject;
		player.scuba = With<Animator>("sprite_scuba", body).gameObject;
		player.jet = With<Animator>("sprite_jet", body).gameObject;
		player.slide = Music("slide_sound").GetComponent<AudioSource>();
		player.jetpack = Music("jetpack_sound").GetComponent<AudioSource>();
		player.slide.transform.parent = player.jetpack.transform.parent = body.transform;
		player.jetpackParticles = With<ParticleSystem>("jetpack_particles", body);
		player.dashParticles = With<ParticleSystem>("dash_particles", body);
		player.bubbleParticles = With<ParticleSystem>("bubble_particles", body);
		Make("player_controller").AddComponent<PlayerController>().player = player;

		// The camera under the object that shakes, with its effects.
		GameObject view = Make("camera", 0f, 0f, Make("camera_pos"));
		view.transform.localPosition = new Vector3(8f, 0f, -10f);
		view.AddComponent<Camera>();
		ChaseCamera chase = view.AddComponent<ChaseCamera>();
		chase.target = body;
		chase.minX = 0f;
		chase.maxX = 150f;
		chase.niceSky = new Color(0.5f, 0.8f, 1f);
		view.AddComponent<CC_Wiggle>();
		view.AddComponent<Bloom>();
		view.AddComponent<CC_LookupFilter>();
		view.AddComponent<CC_Negative>();
		view.AddComponent<CC_PhotoFilter>();
		view.AddComponent<CC_Posterize>();
		view.AddComponent<CC_Sharpen>();
		view.AddComponent<CC_Technicolor>();
		view.AddComponent<CC_WhiteBalance>();
		foreach (CC_Base effect in view.GetComponents<CC_Base>())
			effect.shader = new Shader { name = effect.GetType().Name };

		// The HUD.
		GameObject hud = Make("hud");
		Text("message_text", hud);
		Text("credits_roll", hud);
		Text("intro_text", With<CanvasGroup>("blackout", hud).gameObject);
		With<CanvasGroup>("twitter", hud).alpha = 0f;
		foreach (string name in new[] { "potash", "phosphorite" }) {
			Make(name + "_icon", 0f, 0f, hud);
			Text(name + "_text", hud);
		}
		foreach (string name in new[] { "keycard0_icon", "keycard1_icon", "keycard2_icon", "geocross" })
			Make(name, 0f, 0f, hud);

		// The floor, the water pit and the walls at both ends.
		Box("floor", 41f, -5f, 82f, 10f);
		Box("pit_floor", 86f, -9f, 8f, 10f);
		Box("floor_east", 120f, -5f, 60f, 10f);
		Box("water", 86f, -2.25f, 8f, 3.5f, Layers.WATER);
		Box("wall_west", -0.5f, 10f, 1f, 20f);
		Box("wall_east", 150.5f, 10f, 1f, 20f);

		Door("shaft_door", 3f, 4.5f).requiresKeycardCode = 0;
		Trigger<PowerUp>("gun", 12f, 1f, 0.5f).shoot = true;
		Box("crate", 16f, 0.5f, 1f, 1f).AddComponent<Destructable>();
		ControlPanel panel = Trigger<ControlPanel>("control_panel", 20f);
		GameObject silo = Make("silo", 20f, 30f);
		panel.leftDoor = Make("silo_door_left", -1f, 0f, silo);
		panel.rightDoor = Make("silo_door_right", 1f, 0f, silo);
		panel.weapon = Make("weapon", 0f, -40f, silo);
		Trigger<PotashSupply>("potash_supply", 24f);
		Trigger<PhosphoriteSupply>("phosphorite_supply", 28f);
		for (int i = 0; i < 5; i++) {
			Trigger<Ore>("potash_ore", 32f + 2f * i, 1f, 0.5f).potash = true;
			Trigger<Ore>("phosphorite_ore", 42f + 2f * i, 1f, 0.5f).phosphorite = true;
		}
		Trigger<PowerUp>("gloves", 54f, 1f, 0.5f).gloves = true;
		Trigger<PowerUp>("boots", 56f, 1f, 0.5f).shoes = true;
		Trigger<PowerUp>("scuba", 58f, 1f, 0.5f).scuba = true;
		Trigger<PowerUp>("jetpack", 60f, 1f, 0.5f).jetpack = true;
		for (int code = 0; code < 3; code++)
			Trigger<PowerUp>("keycard" + code, 62f + 2f * code, 1f, 2.5f).keycardCode = code;

		Lever lever = Trigger<Lever>("power_lever", 70f, 1.6f);
		lever.leverOff = Make("power_lever_off", 0f, 0f, lever.gameObject);
		lever.leverOn = Make("power_lever_on", 0f, 0f, lever.gameObject);
		PowerBeam beam = Make("power_beam", 70f, 8f).AddComponent<PowerBeam>();
		beam.powerBeamSprite = Make("power_beam_sprite", 0f, 0f, beam.gameObject);
		AutomaticDoor mainDoor = Door("main_door", 74f, 74f, 3f);
		mainDoor.red = Make("main_door_red", 0f, 3f, mainDoor.gameObject);
		mainDoor.green = Make("main_door_green", 0f, 3f, mainDoor.gameObject);
		AutomaticDoor skyDoor = Door("sky_door", 78f, 78f);
		skyDoor.requiresKeycardCode = 1;
		skyDoor.requiresPower = false;
		skyDoor.permanent = true;

		Box("ladder", 93.5f, 3f, 1f, 6f, Layers.LADDER).GetComponent<BoxCollider>().center = new Vector3(0.5f, 0f, 0f);
		Box("ladder_platform", 95f, 5.75f, 4f, 0.5f, Layers.PLATFORM);
		GameObject elevator = Box("sky_elevator", 100f, 6f, 1.5f, 12f, Layers.ELEVATOR);
		Make("power").AddComponent<Power>().elevator = elevator;
		MovingPlatform platform = Box("moving_platform", 106f, 0.5f, 3f, 0.5f, Layers.PLATFORM).AddComponent<MovingPlatform>();
		platform.GetComponent<BoxCollider>().center = new Vector3(0f, -0.25f, 0f);
		platform.endPosition = new Vector3(106f, 6f, 0f);
		GameObject block = Box("block", 112f, 2f, 1f, 1f, Layers.BLOCK);
		block.GetComponent<BoxCollider>().center = new Vector3(0f, 0.5f, 0f);
		MoveableBlock moveable = block.AddComponent<MoveableBlock>();
		moveable.affectedByGravity = true;
		moveable.width = 1f;
		moveable.landSoundPath = "land";
		PointOfInterest poi = Trigger<PointOfInterest>("lookout", 118f);
		poi.cameraTarget = Make("lookout_view", 118f, 10f);
		poi.zoom = 16f;
		poi.damping = 1f;
		Box("high_wall", 124f, 3f, 1f, 6f);
		Trigger<Valve>("water_valve", 130f);
		NitrogenLever nitrogen = Trigger<NitrogenLever>("nitrogen_lever", 134f);
		nitrogen.leverOff = Make("nitrogen_lever_off", 0f, 0f, nitrogen.gameObject);
		nitrogen.leverOn = Make("nitrogen_lever_on", 0f, 0f, nitrogen.gameObject);
		Trigger<GeoComputer>("geo_computer", 138f);

		// What the cinematics look at, light up or show, by name.
		foreach (string name in new[] {
			"transformer_power_on", "sky_elevator_power_on", "residents_lift_power_on", "main_door_power_on",
			"water_valve_on", "water_pipe_on", "weapon_water_fill", "nitrogen_tower_on", "nitrogen_tank_on",
			"nitrogen_pipe_on", "weapon_nitrogen_fill", "weapon_potash_fill", "weapon_potash_fill2",
			"weapon_phosphorite_fill", "weapon_phosphorite_fill2", "radar_on", "orbit", "earth_dead", "earth_alive",
			"silo_door_open", "silo_door_open_2", "weapon_rise", "weapon_shoot", "credits", "scenery_1", "scenery_2",
			"water_red", "water_green", "nitrogen_red", "nitrogen_green", "potassium_red", "potassium_green",
			"phosphorus_red", "phosphorus_green", "big_beam", "nice_scenery", "nasty_scenery", "earth_beam_container" })
			Make(name, 75f, 12f);
		foreach (string name in new[] { "pump_particles", "seed_particles", "seed_particles_2", "seed_explosion_particles" })
			Make(name, 75f, 12f).AddComponent<ParticleSystem>();
	}

	// A door that a trigger at triggerX opens by openY; it needs power unless told otherwise.
	static AutomaticDoor Door(string name, float x, float triggerX, float triggerWidth = 2f) {
		AutomaticDoor door = Trigger<AutomaticDoor>(name, triggerX, triggerWidth);
		door.door = Box(name + "_panel", x, 1.5f, 1f, 3f);
		return door;
	}
}
