// The rules, branches and error paths that the jobs rest on.
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RuleTests {
	/// <summary>
	/// The text of message_text, read fresh each time.
	/// </summary>
	static string Shown { get { return Play.Text("message_text"); } }

	// The highest the player gets in a second, holding Jump for the given time.
	static float Peak(float hold) {
		// Runs exactly 60 frames. Jump is held on frames where i < hold·60, which is all 60 for
		// hold 1 and the first six for hold 0.1. The peak is the highest y seen.
		float peak = 0f;
		for (int i = 0; i < 60; i++) {
			Play.Run(1f / 60f, i < hold * 60f ? new[] { "Jump" } : new string[0]);
			peak = Math.Max(peak, Play.Player.internalPosition.y);
		}
		return peak;
	}

	[Fact]
	public void TheControlPanelNamesOnlyTheFirstMissingSupplyAndLaunchesOnce() {
		Play.Load("Main");
		Power power = Power.GET;
		power.StartPowerMusic();
		string[] missing = { "Water supply missing.", "Nitrogen supply missing.", "Potassium supply missing.", "Phosphorus supply missing.", "Geolocation target not set!" };
		Action[] supply = { power.TurnOnWater, power.TurnOnNitrogen, power.TurnOnPotassium, power.TurnOnPhosphorus, power.TurnOnGeoTargeting };
		for (int i = 0; i < missing.Length; i++) {
			// Clearing the text before each touch lets Shown equal the one failure message
			// exactly.
			Play.Find("message_text").GetComponent<Text>().text = "";
			Play.Touch("control_panel");
			// The panel names the first missing supply in this order. That supply is then turned
			// on, so the next round must name the next one.
			Assert.Equal("LAUNCH FAILED! " + missing[i], Shown);
			supply[i]();
		}
		Play.Touch("control_panel");
		Assert.EndsWith("LAUNCHING Terraforming Sequence...", Shown);
		// After the launch, a shown keycard0_icon that stays shown on another touch stands for the
		// panel not launching a second time.
		Play.Find("keycard0_icon").SetActive(true);
		Play.Touch("control_panel");
		Assert.True(Play.Find("keycard0_icon").activeSelf);
	}

	[Fact]
	public void LockedDoorsStayShutAndAPermanentOneStaysOpen() {
		Play.Load("Main");
		Transform main = Play.Find("main_door_panel").transform, sky = Play.Find("sky_door_panel").transform;
		// Without power the main door stays shut, and the sky door asks for keycard 1. Both panels
		// are still at y 1.5 after 1.1 s.
		Play.Touch("main_door");
		Play.Touch("sky_door");
		Assert.Contains("<color=magenta>SKY ELEVATOR KEYCARD</color> required!", Shown);
		Play.Run(1.1f);
		Assert.Equal(1.5f, main.position.y);
		Assert.Equal(1.5f, sky.position.y);
		Play.Player.keycards.Add(1);
		// With the keycard, the door opens. The player leaves to x 140 and comes back, and the
		// panel must stand open at y 4.5.
		Play.Touch("sky_door");
		Play.Run(1.1f);
		Play.At(140f);
		Play.Run(1.1f);
		Play.Touch("sky_door");
		Play.Run(1.1f);
		Assert.Equal(4.5f, sky.position.y, 3);
	}

	[Fact]
	public void ABulletsFirstFrameOverlapIgnoresItsOwnersLayer() {
		Play.Load("Main");
		Play.At(140f);
		Play.Run(0.1f);
		// Builds a rightward bullet at x 140, y 0.5, the spot where the player has just been
		// placed, with the given owner.
		Func<GameObject, Bullet> fire = owner => {
			Bullet bullet = Prefabs.Fetch("bullet_right").GetComponent<Bullet>();
			bullet.transform.position = new Vector3(140f, 0.5f, 0f);
			bullet.direction = 1f;
			bullet.owner = owner;
			return bullet;
		};
		// The player's own bullet survives its first frame on top of the player. One owned by the
		// floor is destroyed on its first frame and plays the hit particles.
		Bullet own = fire(Play.Player.gameObject);
		Play.Run(1f / 60f);
		Assert.True(own != null);
		Bullet other = fire(Play.Find("floor"));
		Play.Run(1f / 60f);
		Assert.True(other == null);
		Assert.True(Play.Find("bullet_hit_particles").GetComponent<ParticleSystem>().isPlaying);
	}

	[Fact]
	public void ColourEffectsBypassTheirShaderWhenTheyHaveNothingToDo() {
		Play.Load("Main");
		GameObject view = ChaseCamera.GET.gameObject;
		CC_Negative negative = view.GetComponent<CC_Negative>();
		CC_PhotoFilter photo = view.GetComponent<CC_PhotoFilter>();
		CC_Sharpen sharpen = view.GetComponent<CC_Sharpen>();
		CC_LookupFilter lookup = view.GetComponent<CC_LookupFilter>();
		// The zeroed effects and their cleared material values stay empty after a frame, so
		// nothing is written. The lookup filter passes the very texture object it was given.
		negative.amount = photo.density = sharpen.strength = 0f;
		Texture grade = new Texture();
		lookup.lookupTexture = grade;
		foreach (CC_Base effect in new CC_Base[] { negative, photo, sharpen }) effect.material.values.Clear();
		Play.Run(1f / 60f);
		Assert.Empty(negative.material.values);
		Assert.Empty(photo.material.values);
		Assert.Empty(sharpen.material.values);
		Assert.Same(grade, lookup.material.values["_LookupTex"]);
	}

	[Fact]
	public void GoRemembersWhatItFoundEvenWhenItIsHiddenOrMissing() {
		Play.Load("Main");
		// GameObject.Find misses the hidden geocross, but GO.Find returns it. A miss for "late" is
		// still a miss after an object of that name is created.
		Assert.Null(GameObject.Find("geocross"));
		Assert.Same(Play.Find("geocross"), GO.Find("geocross"));
		Assert.Null(GO.Find("late"));
		new GameObject("late");
		Assert.Null(GO.Find("late"));
	}

	[Fact]
	public void LayerMasksIncludeOrExcludeTheirLayers() {
		Assert.Equal((1 << 4) | (1 << 9), LayerMaskHelper.OnlyIncluding(4, 9));
		Assert.Equal(~(1 << 11), LayerMaskHelper.EverythingBut(11));
		// 33 gives 1 << 1 because C# uses only the low five bits of an int shift count, so 1 << 33
		// equals 1 << 1.
		Assert.Equal(1 << 1, LayerMaskHelper.OnlyIncluding(33));
		Assert.True(LayerMaskHelper.ContainsLayer(LayerMaskHelper.OnlyIncluding(12), 12));
		Assert.False(LayerMaskHelper.ContainsLayer(LayerMaskHelper.EverythingBut(12), 12));
	}

	[Fact]
	public void ReleasingJumpEarlyMakesAShortJump() {
		Play.Load("Main");
		Play.At(142f);
		// A full one-second hold must peak above 3.5. After a second to land, a six-frame hold
		// must peak below 2.5.
		float full = Peak(1f);
		Play.Run(1f);
		float brief = Peak(0.1f);
		Assert.True(full > 3.5f);
		Assert.True(brief < 2.5f);
	}

	[Fact]
	public void GlovesLetThePlayerSlideDownAndJumpOffAWall() {
		Play.Load("Main");
		Play.Touch("gloves");
		Play.At(122.8f, 4f);
		// Pressing right into the wall from y 4 for half a second must leave the player
		// wall-sliding and still above y 2.5. Jump then sends it up and back to the left.
		Play.Run(0.5f, "Horizontal=1");
		Assert.True(Play.Player.airWallSlide);
		Assert.True(Play.Player.internalPosition.y > 2.5f);
		Play.Run(1f / 60f, "Horizontal=1", "Jump");
		Assert.True(Play.Player.ysp > 0f && Play.Player.gsp < 0f);
	}

	[Fact]
	public void FlyingBurnsFuelThatLandingRefills() {
		Play.Load("Main");
		Play.Touch("jetpack");
		Play.At(142f);
		Play.Run(0.1f);
		// Two seconds of Fly must use up the fuel and lift the player above y 5. Three idle
		// seconds must refill it to exactly 1.
		Play.Run(2f, "Fly");
		Assert.True(Play.Player.flyFuel <= 0f);
		Assert.True(Play.Player.internalPosition.y > 5f);
		Play.Run(3f);
		Assert.Equal(1f, Play.Player.flyFuel);
	}

	[Fact]
	public void ADashWaitsForItsCooldown() {
		Play.Load("Main");
		Play.Touch("boots");
		Play.At(102f);
		Play.Run(0.1f);
		// The second Dash, about 0.27 s after the first, is refused, and the third, about 0.88 s
		// after, is accepted. The cooldown therefore ends between those times.
		Play.Run(1f / 60f, "Dash");
		Assert.True(Play.Player.dashing);
		Play.Run(0.25f);
		Assert.False(Play.Player.dashing);
		Play.Run(1f / 60f, "Dash");
		Assert.False(Play.Player.dashing);
		Play.Run(0.6f);
		Play.Run(1f / 60f, "Dash");
		Assert.True(Play.Player.dashing);
	}

	[Fact]
	public void ScubaGearLetsThePlayerSwimUpAgainAndAgain() {
		Play.Load("Main");
		// The power music is started so music_power exists for the underwater cutoff check at y
		// −3.
		Power.GET.StartPowerMusic();
		Play.Touch("scuba");
		Play.At(86f, -3f);
		Play.Run(1f);
		Assert.True(Play.Player.water);
		Assert.True(Play.Played("Player/sfx_player_enterwater"));
		Assert.Equal(1000f, Play.Find("music_power").GetComponent<AudioLowPassFilter>().cutoffFrequency);
		// Jump is pressed again 0.2 s after the first stroke, and the upward speed must again
		// equal jmpY times waterPhysics.
		Play.Run(1f / 60f, "Jump");
		Play.Run(0.2f);
		Play.Run(1f / 60f, "Jump");
		Assert.Equal(Play.Player.jmpY * Play.Player.waterPhysics, Play.Player.ysp);
	}

	[Fact]
	public void DriftingSlowsTheFall() {
		Play.Load("Main");
		Play.At(142f, 10f);
		Play.Run(0.5f);
		float plain = Play.Player.internalPosition.y;
		Play.At(142f, 10f);
		// At sets only positions, so ysp from the first fall would carry over. It is zeroed so
		// both falls start from rest at y 10.
		Play.Player.ysp = 0f;
		Play.Run(0.5f, "Drift");
		Assert.True(Play.Player.internalPosition.y > plain + 1f);
	}

	[Fact]
	public void TheElevatorAndLaddersCarryThePlayerUp() {
		Play.Load("Main");
		// The switched-on elevator at x 100 lifts the player above y 3 within a second.
		Power.GET.TurnOnElevator();
		Play.At(100f);
		Play.Run(1f);
		Assert.True(Play.Player.internalPosition.y > 3f);
		Play.At(94.2f);
		// Climbing a ladder from x 94.2 snaps the player to x 94 exactly while it climbs above y
		// 2.
		Play.Run(1f, "Vertical=1");
		Assert.True(Play.Player.climbing);
		Assert.Equal(94f, Play.Player.internalPosition.x);
		Assert.True(Play.Player.internalPosition.y > 2f);
	}

	[Fact]
	public void AHardLandingShakesAndSounds() {
		Play.Load("Main");
		Play.Run(1f);
		// The record is cleared after a settling second, so only sounds from the fall from y 20
		// count. The landing must play land and no step.
		AudioSource.played.Clear();
		Play.At(142f, 20f);
		Play.Run(1.5f);
		Assert.False(Play.Player.air);
		Assert.True(Play.Played("land"));
		Assert.False(Play.Played("step"));
	}
}
