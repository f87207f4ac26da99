/*
 * Each frame, reactivates any inactive weapon or refill pickup once spawnTime seconds have passed
 * since the spawnTimer the pickup stamped when it was taken.
 */
using UnityEngine;

public class GlobalPickupManager : MonoBehaviour {
	
	public WeaponPickup[] weaponSpawns;
	public Refill[] refillSpawns;
	
	void Start () {
	
	}
	
	void Update () {
		foreach(WeaponPickup pickup in weaponSpawns) {
			if(!pickup.gameObject.activeSelf) {
				if(Time.time >= pickup.spawnTimer + pickup.spawnTime) {
					pickup.gameObject.SetActive(true);	
				}
			}
		}
		
		foreach(Refill refill in refillSpawns) {
			if(!refill.gameObject.activeSelf) {
				if(Time.time >= refill.spawnTimer + refill.spawnTime) {
					refill.gameObject.SetActive(true);	
				}
			}
		}
	}
}
