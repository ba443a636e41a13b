/*
 * Marks an object that bullets destroy on contact, and gives it a kinematic, gravity-free
 * Rigidbody if it lacks one.
 */
using UnityEngine;

public class Destructable : MonoBehaviour {
	void Start () {
		if (gameObject.rigidbody == null) {
			Rigidbody newBody = gameObject.AddComponent<Rigidbody>();
			newBody.isKinematic = true;
			newBody.useGravity = false;
		}
	}
}
