/*
 * Loads prefabs from Resources under rootPath, keeping each loaded asset per path, and returns a
 * new instance on every call.
 */
using System.Collections.Generic;
using UnityEngine;

public class Prefabs : MonoBehaviour
{
	private static Prefabs instance;
	
	public string rootPath = "Prefabs/";
	
	private Dictionary<string, GameObject> cache = new Dictionary<string, GameObject>();
	
	void Awake() {
		instance = this;
	}
	
	public static GameObject Fetch(string path) {
		return instance.FetchPrefab(path);
	}
	
	public GameObject FetchPrefab(string path) {
		GameObject prefab;
		
		if (cache.ContainsKey(path)) {
			prefab = cache[path];
		} else {
			// For example, music_power loads Prefabs/music_power; later calls for the same path
			// reuse the cached asset.
			prefab = (GameObject)Resources.Load(rootPath+path);
			cache.Add(path, prefab);
		}
		
		GameObject newObject = (GameObject)Instantiate(prefab);
		// Unity's Instantiate appends (Clone) to the name. Resetting it lets name-based lookups
		// such as GO.Find("music_power") match.
		newObject.name = prefab.name;
		return newObject;
	}
}
