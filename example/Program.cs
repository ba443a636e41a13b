/*
 * The host: loads the level Splash, then reads standard input a line at a time. A line
 * "SECONDS [NAME[=VALUE] ...]" holds each name (value 1 unless given) for that many seconds of game
 * time at 60 frames a second, then prints what the player would see and hear. Escape quits; the
 * end of input ends the run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program {
	public static void Main() {
		Levels.Register();
		Engine.Load("Splash");
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null) {
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#")) continue;
			Dictionary<string, float> held = new Dictionary<string, float>();
			foreach (string word in words.Skip(1)) {
				string[] pair = word.Split('=');
				held[pair[0]] = pair.Length > 1 ? float.Parse(pair[1], CultureInfo.InvariantCulture) : 1f;
			}
			int frames = (int)Math.Round(float.Parse(words[0], CultureInfo.InvariantCulture) * 60f);
			for (int i = 0; i < frames && !Engine.quit; i++)
				Engine.Frame(1f / 60f, held);
			Console.WriteLine(Report());
		}
	}

	// Game time, level, each visible non-empty text, and in Main the player, the camera's target,
	// Power's flags and ores; then the sounds started since the last line.
	static string Report() {
		List<string> parts = new List<string> { string.Format(CultureInfo.InvariantCulture, "t={0:0.00}", Engine.time), Engine.level };
		foreach (Text text in Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<Text>()))
			if (text.enabled && text.text.Length > 0) parts.Add(text.gameObject.name + ": \"" + text.text.Replace("\n", " / ") + "\"");
		if (Engine.level == "Main") {
			Vector3 p = PlayerController.GET.player.transform.position;
			Power power = Power.GET;
			parts.Add(string.Format(CultureInfo.InvariantCulture, "player ({0:0.00}, {1:0.00})", p.x, p.y));
			parts.Add("camera on " + (ChaseCamera.GET.target == null ? "nothing" : ChaseCamera.GET.target.name));
			string[] flags = { "power", "water", "nitrogen", "potassium", "phosphorus", "target" };
			bool[] on = { power.powerOn, power.waterOn, power.nitrogenOn, power.potassiumOn, power.phosphorusOn, power.geoTargeted };
			parts.Add("on: " + string.Join(",", flags.Where((f, i) => on[i]).DefaultIfEmpty("none")));
			parts.Add("ore: potash " + power.potash + "/5, phosphorite " + power.phosphorite + "/5");
		}
		if (AudioSource.played.Count > 0) parts.Add("sounds: " + string.Join(", ", AudioSource.played));
		AudioSource.played.Clear();
		if (Engine.quit) parts.Add("quit");
		return string.Join(" | ", parts);
	}
}
