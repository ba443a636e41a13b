/*
 * Plain stand-in for the Standard Assets Bloom image effect: with no renderer here, it only holds
 * the members that the scripts set.
 */
using UnityEngine;

public class Bloom : MonoBehaviour {
	public float lensflareIntensity = 1f;
}
