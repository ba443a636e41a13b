/*
 * Once Go is called, flickers a beam sprite without end. Each cycle shows the sprite for a random
 * 0.5 to 1.5 s, then toggles it seven times at 10 to 20 ms intervals.
 */
using UnityEngine;
using System.Collections;

public class PowerBeam : MonoBehaviour {

	public GameObject powerBeamSprite;
	public bool on;
	
	public void Start () {
		powerBeamSprite.SetActive(false);
	}
	
	public void Go() {
		StartCoroutine(Flicker());
	}
	
	public IEnumerator Flicker() {
		while (true) {
			// The on flag alternates the loop between the steady phase and the flicker phase.
			if (!on) {
				on = true;
				powerBeamSprite.SetActive(true);	
				yield return new WaitForSeconds(Random.Range(0.5f, 1.5f));
			} else {
				on = false;
				
				// Seven toggles, starting from visible, leave the sprite hidden, and the next pass
				// turns it back on.
				for (int i = 0; i < 7; i++) {
					powerBeamSprite.SetActive(!powerBeamSprite.activeSelf);
					yield return new WaitForSeconds(Random.Range(0.01f, 0.02f));					
				}
			}
		}
	}
	
}
