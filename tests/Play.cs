// Drives the levels of example/ as the host does: load, hold input for frames, touch a trigger.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play {
	public static void Load(string level) {
		Levels.Register();
		Engine.quit = false;
		AudioSource.played.Clear();
		Engine.Load(level);
		Run(1f / 60f);
	}

	public static void Run(float seconds, params string[] held) {
		var input = held.ToDictionary(h => h.Split('=')[0], h => h.Contains('=') ? float.Parse(h.Split('=')[1]) : 1f);
		for (int i = 0; i < Math.Round(seconds * 60f); i++) Engine.Frame(1f / 60f, input);
	}

	public static Player Player { get { return PlayerController.GET.player; } }

	public static void At(float x, float y = 0f) {
		Player.internalPosition = Player.transform.position = new Vector3(x, y, 0f);
	}

	// Any object of the scene by name, active or not.
	public static GameObject Find(string name) {
		return Engine.objects.FirstOrDefault(o => o.name == name);
	}

	// Takes the player off any trigger for a frame, then puts it on the named one for a frame.
	public static void Touch(string name) {
		At(145f);
		Run(1f / 60f);
		Vector3 p = Find(name).transform.position;
		At(p.x, Math.Max(0f, p.y - 0.5f));
		Run(1f / 60f);
	}

	public static string Text(string name) {
		return Find(name).GetComponent<Text>().text;
	}

	public static bool Played(string clip) {
		return AudioSource.played.Any(p => p.StartsWith(clip + " "));
	}
}
