/*
 * An ore pickup that credits Power with potash or phosphorite, plays a sound and destroys itself.
 */
using System;
using UnityEngine;

public class Ore : Trigger
{
	public bool potash;

	public bool phosphorite;

	private string powerUpSoundPath = "Environment/sfx_env_pickup_trunc";

	private string powerUpSoundGroupName = "powerup";

	public override void Activate(Player player)
	{
		// Potash wins when both flags are set. With neither flag set, nothing is credited, but the
		// sound still plays and the pickup is still removed.
		if (potash)
		{
			Power.GET.CollectPotash();
		}
		else if (phosphorite)
		{
			Power.GET.CollectPhosphorite();
		}
		Audio.Play(powerUpSoundPath, 0f, powerUpSoundGroupName);
		Destroy(gameObject);
	}
}
