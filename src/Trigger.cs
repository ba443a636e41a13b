/*
 * Base class with empty Activate and Deactivate hooks, overridden by PointOfInterest,
 * PotashSupply, PowerUp and Valve; player defaults to null.
 */
using UnityEngine;

public class Trigger : MonoBehaviour {
	
	public virtual void Activate(Player player=null) {}
	
	public virtual void Deactivate(Player player=null) {}

}
