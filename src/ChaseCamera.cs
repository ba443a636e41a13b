/*
 * Keeps an orthographic camera following a target GameObject. Each frame it eases the camera's x/y
 * toward the target and its orthographic size toward the requested zoom, then clamps x so the view
 * stays inside a horizontal band. Other scripts reach it through the static GET set in Awake. They
 * retarget it by assigning target and change zoom and damping with SetParams. SetDefaults restores
 * the inspector values captured in Start.
 */
using UnityEngine;

public class ChaseCamera : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so other scripts can rely on it from their Start onward.
	/// </summary>
	public static ChaseCamera GET;
	
	public GameObject target;
	public float chaseCameraZoom = 12f;
	public float chaseCameraDamping = 0.5f;
	
	private float chaseCameraZoomVelocity;
	private Vector3 chaseCameraDampingVelocity;
	
	/// <summary>
	/// Captured once in Start from the inspector values; SetDefaults copies them back.
	/// </summary>
	private float defaultZoom;
	private float defaultDamping;
	
	
	/// <summary>
	/// World-space horizontal bounds for the view; the extreme defaults leave x effectively
	/// unclamped.
	/// </summary>
	public float minX = float.MinValue;
	public float maxX = float.MaxValue;
	public Color niceSky;
	
	public bool smoothing = true;

	
	public void SetParams(float zoom, float damping) {
		chaseCameraZoom = zoom;
		chaseCameraDamping = damping;
	}
	
	public void SetDefaults() {
		chaseCameraZoom = defaultZoom;
		chaseCameraDamping = defaultDamping;
	}
	
	void Awake() {
		GET = this;	
	}
	
	private void Start()
	{
		// Applies the starting zoom directly, so the first frames do not ease in from the scene's
		// size.
		camera.orthographicSize = chaseCameraZoom;
		defaultZoom = chaseCameraZoom;
		defaultDamping = chaseCameraDamping;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (smoothing) {
			// SmoothDamp keeps its running velocity in chaseCameraZoomVelocity between frames, and
			// chaseCameraDamping sets roughly how long it takes to reach the target.
			camera.orthographicSize = Mathf.SmoothDamp(camera.orthographicSize, chaseCameraZoom, ref chaseCameraZoomVelocity, chaseCameraDamping, float.MaxValue, Time.deltaTime);
			// Only x and y follow the target; z stays the camera's own, so the orthographic view
			// keeps its depth.
			transform.position = Vector3.SmoothDamp(transform.position, new Vector3(target.transform.position.x, target.transform.position.y, transform.position.z), ref chaseCameraDampingVelocity, chaseCameraDamping, float.MaxValue, Time.deltaTime);
			
			float vertExtent = camera.orthographicSize;
			float horzExtent = camera.aspect * vertExtent;
			// Orthographic size is half the view height, so half the width is aspect times size.
			// For example, size 12 and aspect 16/9 give a half width of 21.33, so with minX 0 the
			// centre stops at 19.33 and up to 2 units past the bound can show.
			float minX = this.minX + horzExtent - 2f;
	    	float maxX = this.maxX - horzExtent + 2f;
			float clampedX = Mathf.Clamp(transform.localPosition.x, minX, maxX);
			transform.localPosition = new Vector3(clampedX, transform.localPosition.y, transform.localPosition.z);
		} else {
			// Zeroing the velocities makes smoothing start from rest when it is switched back on.
			chaseCameraDampingVelocity = Vector3.zero;
			chaseCameraZoomVelocity = 0;
			camera.orthographicSize = chaseCameraZoom;
			transform.position = new Vector3(target.transform.position.x, target.transform.position.y, transform.position.z);
		}
		
		
	}
}
