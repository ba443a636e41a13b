/*
 * Looks up scene objects by name through a static Find and keeps each result in a dictionary, so
 * only the first lookup of a name searches the scene.
 */
using System.Collections.Generic;
using UnityEngine;

public class GO : MonoBehaviour
{
	private static GO instance;
	
	private Dictionary<string, GameObject> gameObjectCache = new Dictionary<string, GameObject>();
	
	void Awake() {
		instance = this;
	}
	
	public static GameObject Find(string name) {
		return instance.FetchFromCache(name);
	}
	
	public GameObject FetchFromCache(string name) {
		if (gameObjectCache.ContainsKey(name)) {
			return gameObjectCache[name];
		}
		
		// The first result for a name is stored and returned on every later call for that name.
		GameObject newObject = GameObject.Find(name);
		gameObjectCache.Add(name, newObject);
		return newObject;
	}
	

	
}
