/*
 * Runs the title scene. Start is a coroutine that plays credit lines in splash_text, then shows
 * title_group and blinks start_text every half second. Update runs separately, so Jump loads Main
 * and Escape quits at any time, even mid-credits.
 */
using UnityEngine;
using System.Collections;

public class SplashSequence : MonoBehaviour {
	
	/// <summary>
	/// Unity runs an IEnumerator Start as a coroutine.
	/// </summary>
	IEnumerator Start () {
		Screen.showCursor = false;
		
		// Kept hidden until the credit lines have finished.
		GO.Find("title_group").SetActive(false);
		
		yield return new WaitForSeconds(2f);
		
		GO.Find("music").GetComponent<AudioSource>().Play();
		
		GO.Find("splash_text").GetComponent<UnityEngine.UI.Text>().text = "NORTHWIND GAMES";
		
		yield return new WaitForSeconds(1.5f);
		
		// Each step appends one dot; six steps spaced 0.125 s and then 0.2 s build a trailing row
		// of dots.
		GO.Find("splash_text").GetComponent<UnityEngine.UI.Text>().text = GO.Find("splash_text").GetComponent<UnityEngine.UI.Text>().text + ".";
		
		yield return new WaitForSeconds(0.125f);
		
		GO.Find("splash_text").GetComponent<UnityEngine.UI.Text>().text = GO.Find("splash_text").GetComponent<UnityEngine.UI.Text>().text + ".";
		
		yield return new WaitForSeconds(0.125f);
		
		GO.Find("splash_text").GetComponent<UnityEngine.UI.Text>().text = GO.Find("splash_text").GetComponent<UnityEngine.UI.Text>().text + ".";
		
		yield return new WaitForSeconds(0.2f);
		
		GO.Find("splash_text").GetComponent<UnityEngine.UI.Text>().text = GO.Find("splash_text").GetComponent<UnityEngine.UI.Text>().text + ".";
		
		yield return new WaitForSeconds(0.2f);
		
		GO.Find("splash_text").GetComponent<UnityEngine.UI.Text>().text = GO.Find("splash_text").GetComponent<UnityEngine.UI.Text>().text + ".";
		
		yield return new WaitForSeconds(0.2f);
		
		GO.Find("splash_text").GetComponent<UnityEngine.UI.Text>().text = GO.Find("splash_text").GetComponent<UnityEngine.UI.Text>().text + ".";
		
		// The credits take about 2 + 1.5 + 0.25 + 0.6 + 1.7 + 2 + 1.5 + 0.5 ≈ 10 s before the
		// title shows.
		yield return new WaitForSeconds(1.7f);

		GO.Find("splash_text").GetComponent<UnityEngine.UI.Text>().text = "and SAM RIVERA";
		
		yield return new WaitForSeconds(2f);
		
		GO.Find("splash_text").GetComponent<UnityEngine.UI.Text>().text = "PRESENTS THIS LD32 JAM ENTRY";
		
		yield return new WaitForSeconds(1.5f);
		
		GO.Find("splash_text").GetComponent<UnityEngine.UI.Text>().text = string.Empty;
		
		yield return new WaitForSeconds(0.5f);
		
		GO.Find("title_group").SetActive(true);
		
		// This loop never returns; the coroutine ends only when the object is destroyed, such as
		// when a new level loads.
		while(true) {
			yield return new WaitForSeconds(0.5f);
			GO.Find("start_text").SetActive(!GO.Find("start_text").activeSelf);
		}
	}
	
	void Update() {
		
		if (Input.GetKeyDown(KeyCode.Escape)) {
			Application.Quit();
		}
		
		if (Input.GetButtonDown("Jump")) {
			// Hides ui and stops music before LoadLevel switches to Main.
			GO.Find("ui").SetActive(false);
			GO.Find("music").GetComponent<AudioSource>().Stop();
			Application.LoadLevel("Main");
		}
	}
}
