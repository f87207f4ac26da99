/*
 * Holds a weapon pickup's clip count and respawn timing. DisableWeaponPickup hides it and stamps
 * the time that GlobalPickupManager waits from.
 */
using UnityEngine;

public class WeaponPickup : MonoBehaviour {
	public float spawnTime;
	public float spawnTimer;
	
	public int startingClips;
	internal void DisableWeaponPickup() {
		spawnTimer = Time.time;
		gameObject.SetActive(false);
	}
}
