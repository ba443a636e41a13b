/*
 * Moves a bullet horizontally each frame and checks for hits. On the first frame it tests an
 * overlap sphere just ahead of the bullet, which also ignores the owner's layer. On every frame
 * without a hit it casts a line across that frame's travel plus the bullet width. Hitting an
 * object with a Destructable destroys that object with an explosion sound, particles and a camera
 * shake; any other hit spawns impact particles. Either way the bullet then destroys itself.
 */
using UnityEngine;

public class Bullet : MonoBehaviour {
	public float direction;
	public float bulletWidth;
	public float speed = 100f;
	public GameObject owner;
	public string explosionSoundPath = "explosion";
	bool firstStep = true;
	
	void Update () {
		bool hit = false;
		Collider hitCollider = null;

		if (firstStep) {
			firstStep = false;
			// The sphere sits half a width ahead in the travel direction with a half-width radius,
			// catching anything already overlapping the spawn point before the bullet moves.
			Collider [] hitArray = Physics.OverlapSphere(transform.position + new Vector3(direction * bulletWidth * 0.5f, 0f, 0f), bulletWidth * 0.5f, LayerMaskHelper.EverythingBut(Layers.WATER, Layers.TRIGGER, Layers.ELEVATOR, Layers.LADDER, Layers.PLATFORM, owner.layer));
			if (hitArray.Length > 0) {
				hit = true;
				hitCollider = hitArray[0];
			}
		}

		RaycastHit hitData = new RaycastHit();
		// The line reaches one frame's travel plus a width ahead; e.g. speed 100, a 0.02 s frame,
		// width 0.5 and direction 1 give 2 + 0.5 = 2.5 units.
		if (!hit && Physics.Linecast(transform.position, transform.position + new Vector3(direction * speed * Time.deltaTime + bulletWidth * Mathf.Sign(direction), 0f, 0f), out hitData, LayerMaskHelper.EverythingBut(Layers.WATER, Layers.TRIGGER, Layers.ELEVATOR, Layers.LADDER, Layers.PLATFORM))) {
			hit = true;
			hitCollider = hitData.collider;
		}

		transform.position += new Vector3(direction * speed * Time.deltaTime, 0f, 0f);
	
		if (hit) {

			if (hitCollider.gameObject.GetComponent<Destructable>() != null) {
				GameObject.Destroy(hitCollider.gameObject);
				Audio.Play(explosionSoundPath, 0f, "default");
				GameObject explode = Prefabs.Fetch("explode_particles");
				explode.transform.position = hitCollider.gameObject.transform.position + new Vector3(0.5f, -0.5f, 0f);
				explode.GetComponent<ParticleSystem>().Play();
				Shake.Explode();
			}
			else {
				GameObject impact = Prefabs.Fetch("bullet_hit_particles");
				// hitData is only filled by the linecast, so a first-frame sphere hit falls back
				// to the bullet's own position.
				impact.transform.position = hitData.collider != null ? hitData.point : transform.position;
				impact.GetComponent<ParticleSystem>().Play();
			}

			Destroy(gameObject);
		}
	}
}
