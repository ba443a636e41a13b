/*
 * Moves a platform back and forth between its start position and endPosition at linear speed,
 * waiting gap seconds before each leg.
 */
using UnityEngine;

public class MovingPlatform : MonoBehaviour
{
	public Vector3 endPosition;

	private Vector3 startPosition;

	public float speed = 1f;

	public float gap = 0.5f;

	public bool requiresPower = true;

	private void Start()
	{
		startPosition = gameObject.transform.position;
		if (!requiresPower)
		{
			MoveToEnd();
		}
	}

	private void Update()
	{
		// Clearing requiresPower makes this start the loop only once, after power comes on.
		if (requiresPower && Power.GET.powerOn)
		{
			MoveToEnd();
			requiresPower = false;
		}
	}

	private void MoveToEnd()
	{
		iTween.MoveTo(gameObject, iTween.Hash("position", endPosition, "speed", speed, "delay", gap, "easetype", "linear", "oncomplete", "MoveToEndComplete"));
	}

	/// <summary>
	/// iTween calls each leg's handler by name on completion, so the legs alternate forever.
	/// </summary>
	private void MoveToEndComplete()
	{
		iTween.MoveTo(gameObject, iTween.Hash("position", startPosition, "speed", speed, "delay", gap, "easetype", "linear", "oncomplete", "MoveToEnd"));
	}
}
