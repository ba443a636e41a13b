/*
 * Reads input every frame and passes it to Player.Step as booleans. It also reloads the Splash
 * scene on Reset and quits on Escape. Cutscenes set allowInput to false, which turns every
 * gameplay action off.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
	public static PlayerController GET;
	
	public Player player;
	
	public bool allowInput;
	
	void Awake() {
		GET = this;	
	}
	
	void Start() {
		allowInput = true;
		Screen.showCursor = false;
	}
	
	void Update() {
		
		// Reset and Escape are checked before allowInput, so they still work during cutscenes.
		if (Input.GetButtonDown("Reset")) {
			Application.LoadLevel("Splash");
		}
		
		if (Input.GetKeyDown(KeyCode.Escape)) {
			Application.Quit();
		}
		
		// An axis value past ±0.5 counts as a digital direction. When input is blocked, Step still
		// runs every frame with every action false.
		bool right  = allowInput ? Input.GetAxis("Horizontal") > 0.5f : false;
		bool left  = allowInput ? Input.GetAxis("Horizontal") < -0.5f : false;
		bool jump = allowInput ? Input.GetButtonDown("Jump") : false;
		bool endJump = allowInput ? Input.GetButtonUp("Jump") : false;
		// Sprint accepts an axis deflection past 0.1 in either direction, or the button held.
		bool sprint = allowInput ? Mathf.Abs(Input.GetAxis("Sprint")) > 0.1f || Input.GetButton("Sprint") : false;
		bool drift = allowInput ? Input.GetButton("Drift") : false;
		bool fly = allowInput ? Input.GetButton("Fly") : false;
		// fly is true while the button is held; flyDown is true only on the frame it is pressed.
		bool flyDown = allowInput ? Input.GetButtonDown("Fly") : false;
		bool dash = allowInput ? Input.GetButtonDown("Dash") : false;
		bool shoot = allowInput ? Input.GetButton("Fire1") : false;
		
		bool up = allowInput ? Input.GetAxis("Vertical") > 0.5f : false;
		bool down = allowInput ? Input.GetAxis("Vertical") < -0.5f : false;
		
		player.Step(right, left, jump, endJump, sprint, drift, fly, flyDown, dash, shoot, up, down);
	}

}
