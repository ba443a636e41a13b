// One short test for each job of the game, through the levels of example/.
using System.Linq;
using UnityEngine;
using Xunit;

public class JobTests {
	/// <summary>
	/// Reads the message_text object again on each use, so every assertion sees the messages that
	/// are posted at that moment.
	/// </summary>
	static string Shown { get { return Play.Text("message_text"); } }

	[Fact]
	public void SplashShowsTheCreditsThenTheTitleAndJumpLoadsMain() {
		// The load already ran one frame of 1/60 s, so the times below add to it. The first credit
		// is read at about 2.12 s, the second at about 6.62 s, and the title group must be showing
		// by about 10.62 s.
		Play.Load("Splash");
		AudioSource music = Play.Find("music").GetComponent<AudioSource>();
		Assert.False(Play.Find("title_group").activeSelf);
		Play.Run(2.1f);
		Assert.Equal("NORTHWIND GAMES", Play.Text("splash_text"));
		Assert.True(music.isPlaying);
		Play.Run(4.5f);
		Assert.Equal("and SAM RIVERA", Play.Text("splash_text"));
		Play.Run(4f);
		Assert.True(Play.Find("title_group").activeSelf);
		// The test asks only that start_text changes visibility within half a second, so it passes
		// whatever phase the blinking is in.
		bool shown = Play.Find("start_text").activeSelf;
		Play.Run(0.5f);
		Assert.NotEqual(shown, Play.Find("start_text").activeSelf);
		// Jump is held for 0.1 s, which Play.Run rounds to six frames. Within those frames the
		// music must stop and Engine.level must become Main.
		Play.Run(0.1f, "Jump");
		Assert.False(music.isPlaying);
		Assert.Equal("Main", Engine.level);
	}

	[Fact]
	public void MainStartsWithItsHudOffAndPlaysTheIntro() {
		Play.Load("Main");
		// Right after loading, the camera's wiggle and bloom are off and blackout starts at alpha
		// 1, fully opaque.
		Assert.False(ChaseCamera.GET.GetComponent<CC_Wiggle>().enabled);
		Assert.False(ChaseCamera.GET.GetComponent<Bloom>().enabled);
		foreach (string hidden in new[] { "geocross", "potash_icon", "keycard0_icon", "water_green", "nice_scenery", "big_beam" })
			Assert.False(Play.Find(hidden).activeSelf);
		Assert.Equal(1f, Play.Find("blackout").GetComponent<CanvasGroup>().alpha);
		Play.Run(2f);
		// A range rather than an exact value accepts wherever the intro music's volume lies
		// between 0.4 and 0.5 two seconds in.
		Assert.InRange(Play.Find("music_intro").GetComponent<AudioSource>().volume, 0.4f, 0.5f);
		// The intro lines are read 9 s apart, at about 9, 18 and 27 s after load. By about 36 s
		// the intro text is empty and the walking hint is the only message, since Shown is
		// compared exactly.
		Play.Run(7f);
		Assert.StartsWith("Professor Janus", Play.Text("intro_text"));
		Play.Run(9f);
		Assert.StartsWith("We've lost the war", Play.Text("intro_text"));
		Play.Run(9f);
		Assert.StartsWith("We're all relying on you", Play.Text("intro_text"));
		Play.Run(9f);
		Assert.Equal("", Play.Text("intro_text"));
		Assert.Equal("[Arrow Keys] or (D-Pad) to walk\n[Z] or <color=green>(A)</color> to jump", Shown);
	}

	[Fact]
	public void ThePlayerRunsSprintsJumpsAndStopsAtWalls() {
		Play.Load("Main");
		// The distance walked is taken from x 8, the same x that At sets before the sprint. Both
		// runs therefore start from the same spot and last the same half second, and the sprint
		// must go more than 1.3 times as far.
		Play.Run(0.5f, "Horizontal=-1");
		float walked = 8f - Play.Player.internalPosition.x;
		Play.Run(1f);
		Play.At(8f);
		Play.Run(0.5f, "Horizontal=-1", "Sprint");
		Assert.True(8f - Play.Player.internalPosition.x > walked * 1.3f);
		// Two seconds of walking left must end against the wall with x at 3.9, to three decimals.
		Play.Run(2f, "Horizontal=-1");
		Assert.Equal(3.9f, Play.Player.internalPosition.x, 3);
		// After 0.4 s of Jump the player must be airborne above y 3. After 1.5 s more it must be
		// back on the ground at exactly y 0.
		Play.Run(0.4f, "Jump");
		Assert.True(Play.Player.air && Play.Player.internalPosition.y > 3f);
		Play.Run(1.5f);
		Assert.False(Play.Player.air);
		Assert.Equal(0f, Play.Player.internalPosition.y);
		// Escape must set Engine.quit, and Reset must load Splash. Play.Load clears quit, so each
		// test starts with it false.
		Play.Run(0.1f, "Escape");
		Assert.True(Engine.quit);
		Play.Run(0.1f, "Reset");
		Assert.Equal("Splash", Engine.level);
	}

	[Fact]
	public void BootsLetThePlayerDash() {
		Play.Load("Main");
		Play.Touch("boots");
		// Touch leaves the player on the boots' trigger. At moves it to x 140, and six idle frames
		// pass before Dash, so the dash starts from a known spot and must carry it past x 142
		// within six more frames.
		Play.At(140f);
		Play.Run(0.1f);
		Play.Run(0.1f, "Dash");
		Assert.True(Play.Player.dashing);
		Assert.True(Play.Player.internalPosition.x > 142f);
		Assert.True(Play.Played("dash"));
	}

	[Fact]
	public void BulletsDestroyTheCrateAndKnockThePlayerBack() {
		Play.Load("Main");
		// The crate starts kinematic, so it does not fall or move on its own before it is shot.
		Assert.True(Play.Find("crate").rigidbody.isKinematic);
		Play.Touch("gun");
		Play.At(14f);
		// A single frame of Fire1 must both push the player's ground speed below zero and play the
		// shoot sound.
		Play.Run(1f / 60f, "Fire1");
		Assert.True(Play.Player.gsp < 0f);
		Assert.True(Play.Played("shoot"));
		// Six frames later the crate must be gone. Find returns null only when no object in
		// Engine.objects has that name.
		Play.Run(0.1f);
		Assert.Null(Play.Find("crate"));
		Assert.True(Play.Played("explosion"));
		Assert.True(Play.Find("explode_particles").GetComponent<ParticleSystem>().isPlaying);
	}

	[Fact]
	public void PowerUpsGiveTheirAbilitiesAndVanish() {
		Play.Load("Main");
		// Each pickup is touched in this order, so the sprite checks reflect the last suit worn.
		// The jetpack is current, and the scuba and gun sprites are hidden.
		foreach (string name in new[] { "gun", "gloves", "boots", "scuba", "jetpack", "keycard0", "keycard1", "keycard2" })
			Play.Touch(name);
		Player p = Play.Player;
		Assert.True(p.abilityShoot && p.abilitySlide && p.abilityWallJump && p.abilityDash && p.abilitySwim && p.abilityFly);
		Assert.Equal(new[] { 0, 1, 2 }, p.keycards);
		Assert.Same(p.jet, p.currentSprite);
		Assert.Same(p.jet.GetComponent<Animator>(), p.animator);
		Assert.True(p.jet.activeSelf && !p.scuba.activeSelf && !p.gun.activeSelf);
		Assert.True(Play.Find("keycard2_icon").activeSelf);
		// The boots' message is still shown after later pickups, because messages stack for ten
		// seconds and all eight touches take only sixteen frames.
		Assert.Contains("<color=blue>PROPELLED BOOTS</color> found!", Shown);
		Assert.Null(Play.Find("gloves"));
		// There is one pickup sound per power-up, eight in all. Each record begins with the clip
		// name and a space.
		Assert.Equal(8, AudioSource.played.Count(s => s.StartsWith("Environment/sfx_env_pickup_trunc ")));
	}

	[Fact]
	public void OreIsCountedOnTheHud() {
		Play.Load("Main");
		// Two potash ores and one phosphorite are touched. The HUD shows potash as count over 5,
		// the number a supply needs.
		Play.Touch("potash_ore");
		Play.Touch("potash_ore");
		Play.Touch("phosphorite_ore");
		Assert.Equal(2, Power.GET.potash);
		Assert.Equal(1, Power.GET.phosphorite);
		Assert.Equal("2/5", Play.Text("potash_text"));
		Assert.True(Play.Find("phosphorite_icon").activeSelf);
	}

	[Fact]
	public void DoorsOpenWithPowerAndKeycardAndClose() {
		Play.Load("Main");
		Transform door = Play.Find("shaft_door_panel").transform;
		// Without power the door only posts that power is offline. After TurnOn it asks for
		// keycard 0 and plays the denied sound.
		Play.Touch("shaft_door");
		Assert.Contains("MAIN POWER offline...", Shown);
		Power.GET.TurnOn();
		Play.At(8f);
		Play.Touch("shaft_door");
		Assert.Contains("<color=purple>MAINTENANCE SHAFT KEYCARD</color> required!", Shown);
		Assert.True(Play.Played("Environment/sfx_env_acessdenied"));
		Play.At(8f);
		Play.Player.keycards.Add(0);
		Play.Touch("shaft_door");
		// After 1.1 s the opened panel stands at y 4.5. Moving to x 8, off the door's trigger, and
		// waiting 1.1 s more brings it back to y 1.5 with the close sound.
		Play.Run(1.1f);
		Assert.Contains("<color=purple>MAINTENANCE SHAFT KEYCARD</color> used!", Shown);
		Assert.Equal(4.5f, door.position.y, 3);
		Play.At(8f);
		Play.Run(1.1f);
		Assert.Equal(1.5f, door.position.y, 3);
		Assert.True(Play.Played("Environment/sfx_env_doorclose"));
	}

	[Fact]
	public void ThePowerLeverRebootsThePower() {
		Play.Load("Main");
		Play.Touch("power_lever");
		// Input is off from the moment the lever is touched, and it is back on after the 15 s
		// reboot.
		Assert.False(PlayerController.GET.allowInput);
		Assert.Contains("REBOOTING Power Supply...", Shown);
		Play.Run(15f);
		Assert.True(Power.GET.powerOn);
		Assert.True(Power.GET.elevator.activeSelf);
		Assert.True(Play.Find("main_door_green").activeSelf && !Play.Find("main_door_red").activeSelf);
		Assert.True(Play.Find("power_lever_on").activeSelf && !Play.Find("power_lever_off").activeSelf);
		Assert.Null(Play.Find("music_intro"));
		// The intro music object is gone and the power music plays at 0.4. The camera also targets
		// the player again.
		Assert.Equal(0.4f, Play.Find("music_power").GetComponent<AudioSource>().volume);
		Assert.Same(Play.Player.gameObject, ChaseCamera.GET.target);
		Assert.True(PlayerController.GET.allowInput);
	}

	[Fact]
	public void TheValveTurnsTheWaterOn() {
		Play.Load("Main");
		Play.Touch("water_valve");
		// Sixteen seconds covers the valve sequence. Afterwards the pump emits at rate 10, and the
		// green water light replaces the red one.
		Play.Run(16f);
		Assert.True(Power.GET.waterOn);
		Assert.Equal(10f, Play.Find("pump_particles").GetComponent<ParticleSystem>().emissionRate);
		Assert.True(Play.Find("water_green").activeSelf && !Play.Find("water_red").activeSelf);
		Assert.True(PlayerController.GET.allowInput);
	}

	[Fact]
	public void TheNitrogenLeverWigglesAndTurnsTheNitrogenOn() {
		Play.Load("Main");
		Play.Touch("nitrogen_lever");
		// At 5 s the camera wiggle is on, and by 17 s it is off again. The wiggle therefore lasts
		// only part of the nitrogen sequence.
		Play.Run(5f);
		Assert.True(ChaseCamera.GET.GetComponent<CC_Wiggle>().enabled);
		Play.Run(12f);
		Assert.False(ChaseCamera.GET.GetComponent<CC_Wiggle>().enabled);
		Assert.True(Power.GET.nitrogenOn);
		Assert.True(Play.Find("nitrogen_green").activeSelf && !Play.Find("nitrogen_red").activeSelf);
		Assert.True(PlayerController.GET.allowInput);
	}

	[Fact]
	public void ThePotashSupplyRefusesUnderFiveOresThenTurnsThePotassiumOn() {
		Play.Load("Main");
		// The first touch, with no ore, must refuse and name the count of 5. After five ores the
		// same supply accepts.
		Play.Touch("potash_supply");
		Assert.Contains("SUPPLY FAILED! Requires 5 <color=red>Potassium Ore</color> to activate.", Shown);
		for (int i = 0; i < 5; i++) Play.Touch("potash_ore");
		Play.Touch("potash_supply");
		Play.Run(9f);
		Assert.True(Power.GET.potassiumOn);
		// Once potassium is on, the potash HUD icon is hidden.
		Assert.True(Play.Find("potassium_green").activeSelf && !Play.Find("potash_icon").activeSelf);
		Assert.True(PlayerController.GET.allowInput);
	}

	[Fact]
	public void ThePhosphoriteSupplyRefusesUnderFiveOresThenTurnsThePhosphorusOn() {
		Play.Load("Main");
		Play.Touch("phosphorite_supply");
		Assert.Contains("SUPPLY FAILED! Requires 5 <color=yellow>Phosphorite Ore</color> to activate.", Shown);
		for (int i = 0; i < 5; i++) Play.Touch("phosphorite_ore");
		Play.Touch("phosphorite_supply");
		Play.Run(9f);
		Assert.True(Power.GET.phosphorusOn);
		// For phosphorite, the phosphorite_text object is the one checked as hidden.
		Assert.True(Play.Find("phosphorus_green").activeSelf && !Play.Find("phosphorite_text").activeSelf);
		Assert.True(PlayerController.GET.allowInput);
	}

	[Fact]
	public void TheGeoComputerSetsTheTargets() {
		Play.Load("Main");
		Play.Touch("geo_computer");
		// At 9.3 s the target cross is showing at local y 0.5. Two seconds later targeting is set,
		// the cross is hidden, and camera smoothing and input are back.
		Play.Run(9.3f);
		GameObject cross = Play.Find("geocross");
		Assert.True(cross.activeSelf);
		Assert.Equal(0.5f, cross.transform.localPosition.y, 3);
		Play.Run(2f);
		Assert.True(Power.GET.geoTargeted);
		Assert.False(cross.activeSelf);
		Assert.True(ChaseCamera.GET.smoothing && PlayerController.GET.allowInput);
	}

	[Fact]
	public void TheControlPanelLaunchesTheFinale() {
		Play.Load("Main");
		Power power = Power.GET;
		// Every supply is switched on directly through Power, so the control panel finds none
		// missing. keycard1_icon is shown by hand, and the launch must hide it.
		power.StartPowerMusic();
		power.TurnOnWater();
		power.TurnOnNitrogen();
		power.TurnOnPotassium();
		power.TurnOnPhosphorus();
		power.TurnOnGeoTargeting();
		Play.Find("keycard1_icon").SetActive(true);
		Play.Touch("control_panel");
		Assert.Contains("LAUNCHING Terraforming Sequence...", Shown);
		Assert.False(Play.Find("keycard1_icon").activeSelf);
		// The credits are checked at about 56 s after the launch. The final scene is checked at
		// about 85 s: nice scenery and the twitter panel shown, blackout cleared, the camera on
		// scenery_2, and the nice music replacing the weapon music.
		Play.Run(56f);
		Assert.Contains("[ MUSIC AND SOUND ]", Play.Text("credits_roll"));
		Play.Run(29f);
		Assert.True(Play.Find("nice_scenery").activeSelf && !Play.Find("nasty_scenery").activeSelf);
		Assert.Equal(1f, Play.Find("twitter").GetComponent<CanvasGroup>().alpha);
		Assert.Equal(0f, Play.Find("blackout").GetComponent<CanvasGroup>().alpha);
		Assert.Same(Play.Find("scenery_2"), ChaseCamera.GET.target);
		Assert.Null(Play.Find("music_weapon"));
		Assert.NotNull(Play.Find("music_nice"));
	}

	[Fact]
	public void APointOfInterestHoldsTheCameraUntilLeft() {
		Play.Load("Main");
		Play.Touch("lookout");
		// The lookout hands the camera to lookout_view at zoom 16. Leaving it for x 140 returns
		// the camera to the player at zoom 12 within six frames.
		Assert.Same(Play.Find("lookout_view"), ChaseCamera.GET.target);
		Assert.Equal(16f, ChaseCamera.GET.chaseCameraZoom);
		Play.At(140f);
		Play.Run(0.1f);
		Assert.Same(Play.Player.gameObject, ChaseCamera.GET.target);
		Assert.Equal(12f, ChaseCamera.GET.chaseCameraZoom);
	}

	[Fact]
	public void TheCameraFollowsClampsAndShakesBack() {
		Play.Load("Main");
		Play.Run(3f);
		Transform view = ChaseCamera.GET.transform;
		// After three seconds near the left end, the camera x is 0 + 12·16/9 − 2, about 19.33, to
		// two decimals.
		Assert.Equal(0f + 12f * 16f / 9f - 2f, view.position.x, 2);
		Play.At(60f);
		Play.Run(4f);
		// At x 60, four seconds let the smoothed camera reach the player's x to one decimal.
		Assert.Equal(60f, view.position.x, 1);
		// With smoothing off, a single frame puts the camera exactly on the player's x.
		ChaseCamera.GET.smoothing = false;
		Play.At(90f, 1f);
		Play.Run(1f / 60f);
		Assert.Equal(Play.Player.transform.position.x, view.position.x);
		// The shake moves the camera's parent. It is off zero 0.1 s after Explode and back at
		// zero, to four decimals, 0.3 s after.
		Transform shaken = view.parent;
		Shake.Explode();
		Play.Run(0.1f);
		Assert.NotEqual(0f, shaken.position.x);
		Play.Run(0.2f);
		Assert.Equal(0f, shaken.position.x, 4);
	}

	[Fact]
	public void MessagesStackWithoutRepeatsAndClearAfterTenSeconds() {
		Play.Load("Main");
		Messages.GET.Post("one");
		Messages.GET.Post("two");
		// Posting "one" again adds no line. Lines keep their first posting order, joined by
		// newlines.
		Messages.GET.Post("one");
		Assert.Equal("one\ntwo", Shown);
		// The messages are still there at about 9.9 s and cleared by about 10.1 s.
		Play.Run(9.9f);
		Assert.Equal("one\ntwo", Shown);
		Play.Run(0.2f);
		Assert.Equal("", Shown);
	}

	[Fact]
	public void SoundsPlayFromAPoolOfFiveWithTheirGroupsRange() {
		Play.Load("Main");
		AudioGroup step = Play.Find("audio").GetComponents<AudioGroup>().First(g => g.groupName == "step");
		// The step group's volume range is narrowed to 0.2–0.3, so every record, which is the clip
		// name then the volume, starts with "step 0.2" or "step 0.3".
		step.volumeMin = 0.2f;
		step.volumeMax = 0.3f;
		for (int i = 0; i < 5; i++) Audio.Play("step", 0f, "step");
		Play.Player.water = true;
		// Six plays use only five pooled sources. water is set before the sixth play, so the first
		// pooled source is reused for it with the 2000 underwater cutoff, while the last keeps
		// 22000.
		Audio.Play("step", 0f, "step");
		Assert.Equal(5, Engine.objects.Count(o => o.name == "PooledAudioSource"));
		Assert.Equal(6, AudioSource.played.Count(s => s.StartsWith("step 0.2") || s.StartsWith("step 0.3")));
		Assert.Equal(2000f, Engine.objects.First(o => o.name == "PooledAudioSource").GetComponent<AudioLowPassFilter>().cutoffFrequency);
		Assert.Equal(22000f, Engine.objects.Last(o => o.name == "PooledAudioSource").GetComponent<AudioLowPassFilter>().cutoffFrequency);
	}

	[Fact]
	public void AMovingPlatformShuttlesFromPowerOnAndCarriesThePlayer() {
		Play.Load("Main");
		Transform platform = Play.Find("moving_platform").transform;
		Play.Run(1f);
		// Before power is on, the platform stays at y 0.5.
		Assert.Equal(0.5f, platform.position.y);
		Power.GET.TurnOn();
		Play.At(106f, 0.5f);
		// Standing on the platform at x 106, the player rides 6.2 s up to y 6, then 6 s back down
		// to y 0.5.
		Play.Run(6.2f);
		Assert.Equal(6f, platform.position.y);
		Assert.Equal(6f, Play.Player.internalPosition.y, 1);
		Play.Run(6f);
		Assert.Equal(0.5f, platform.position.y);
		Play.Load("Main");
		// A second load sets the end 4 units to the right at the same height. The platform then
		// moves sideways and carries the player to x 110.
		Play.Find("moving_platform").GetComponent<MovingPlatform>().endPosition = new Vector3(110f, 0.5f, 0f);
		Power.GET.TurnOn();
		Play.At(106f, 0.5f);
		Play.Run(5f);
		Assert.Equal(110f, Play.Player.internalPosition.x, 1);
	}

	[Fact]
	public void AMoveableBlockFallsLandsAndIsPushed() {
		Play.Load("Main");
		Transform block = Play.Find("block").transform;
		Play.Run(1f);
		// In one second the block falls and lands at y 0. Walking right from x 110 for a second
		// must push it past x 112.5.
		Assert.Equal(0f, block.position.y, 3);
		Play.At(110f);
		Play.Run(1f, "Horizontal=1");
		Assert.True(block.position.x > 112.5f);
	}

	[Fact]
	public void ColourEffectsSetTheirShaderValuesEachFrame() {
		Play.Load("Main");
		GameObject view = ChaseCamera.GET.gameObject;
		// Each effect writes its shader values on the first frame. The lookup filter, which has no
		// texture, writes none.
		Assert.Equal(1f, view.GetComponent<CC_Negative>().material.values["_Amount"]);
		Assert.Equal(4f, view.GetComponent<CC_Technicolor>().material.values["_Exposure"]);
		Assert.Equal(1f / Screen.width, view.GetComponent<CC_Sharpen>().material.values["_PX"]);
		Assert.Equal(4f, view.GetComponent<CC_Posterize>().material.values["_Levels"]);
		Assert.Empty(view.GetComponent<CC_LookupFilter>().material.values);
		CC_Wiggle wiggle = view.GetComponent<CC_Wiggle>();
		wiggle.enabled = true;
		Play.Run(1f);
		// The wiggle timer grows by frame time, so 60 frames of 1/60 s bring it to 1 and pass it
		// on to _Timer.
		Assert.Equal(1f, wiggle.timer, 3);
		Assert.Equal(wiggle.timer, wiggle.material.values["_Timer"]);
	}

	[Fact]
	public void ThePowerBeamFlickers() {
		Play.Load("Main");
		GameObject sprite = Play.Find("power_beam_sprite");
		Assert.False(sprite.activeSelf);
		Play.Find("power_beam").GetComponent<PowerBeam>().Go();
		Assert.True(sprite.activeSelf);
		int changes = 0;
		// Over 240 frames, four seconds, each frame where the sprite's visibility differs from the
		// frame before counts as one change. At least seven are required.
		for (int i = 0; i < 240; i++) {
			bool was = sprite.activeSelf;
			Play.Run(1f / 60f);
			if (was != sprite.activeSelf) changes++;
		}
		Assert.True(changes >= 7);
	}
}
