/*
 * Holds one named group's random volume and pitch ranges, which Audio reads by groupName for each
 * sound it plays.
 */
using UnityEngine;

public class AudioGroup : MonoBehaviour {
	public string groupName = "default";
	[Range(0, 1)]
	public float volumeMin = 1.0f, volumeMax = 1.0f;

	[Range(0, 10)]
	public float pitchMin = 1.0f, pitchMax = 1.0f;
}
