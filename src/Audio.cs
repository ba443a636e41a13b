/*
 * Plays sound clips by resource path through a static instance set in Awake. Each clip loads once
 * from Resources and is then served from a cache. Each play reuses one of at most five pooled
 * AudioSource objects, with volume and pitch drawn at random from the named AudioGroup's ranges.
 * Groups come from AudioGroup components on the same object. A low-pass filter on each source is
 * set to 2000 Hz while the player is in water and 22000 Hz otherwise, muffling sound underwater.
 */
using UnityEngine;
using System.Collections.Generic;

public class Audio : MonoBehaviour {
	public static Audio GET;

	public string audioPath = "Audio/Sounds/";

	Dictionary<string, AudioClip> cache = new Dictionary<string, AudioClip>();
	Dictionary<string, AudioGroup> groups = new Dictionary<string, AudioGroup>();

	List<GameObject> pool = new List<GameObject>();

	public void Awake () {
		GET = this;
		// Play relies on GET being set here, so a call that comes before this Awake runs finds GET
		// null.
		GET.PopulateGroups();
	}

	public static void Play (string path, float delay = 0f, string group = "default") {
		GET.PlaySound(path, group);
	}

	public void PopulateGroups () {
		AudioGroup[] audioGroups = gameObject.GetComponents<AudioGroup>();
		foreach (AudioGroup audioGroup in audioGroups) {
			// Each groupName must be unique, because a duplicate makes Dictionary.Add throw; a
			// group name that was never registered makes PlaySound throw when it is looked up.
			groups.Add(audioGroup.groupName, audioGroup);
		}
	}

	void PlaySound (string path, string group) {
		if (!cache.ContainsKey(audioPath + path)) {
			// The cache key is the full path, so the same clip requested twice loads only once.
			cache.Add(audioPath + path, (AudioClip) Resources.Load(audioPath + path));
		}

		AudioClip sound = cache[audioPath + path];

		GameObject pooledSource = null;
		// Once five sources exist, the oldest (front of the list) is taken out and re-added at the
		// back, so the pool never grows past five.
		if (pool.Count >= 5) {
			pooledSource = pool[0];
			pool.RemoveAt(0);
		}
		else {
			pooledSource = new GameObject("PooledAudioSource");
			pooledSource.AddComponent<AudioSource>();
		}

		//set parent
		pooledSource.transform.parent = gameObject.transform;

		//set clip, volume, pitch, then play
		iTween.Stab(pooledSource, iTween.Hash(
			"audioclip", sound, 
			"volume", Random.Range(groups[group].volumeMin, groups[group].volumeMax), 
			"pitch", Random.Range(groups[group].pitchMin, groups[group].pitchMax)
			));

		pool.Add(pooledSource);

		if (!pooledSource.GetComponent<AudioLowPassFilter>()) {
			pooledSource.AddComponent<AudioLowPassFilter>();
		}

		if (PlayerController.GET.player.water) {
			pooledSource.GetComponent<AudioLowPassFilter>().cutoffFrequency = 2000f;
		}
		else {
			pooledSource.GetComponent<AudioLowPassFilter>().cutoffFrequency = 22000f;
		}
	}
}
