/*
 * Holds a refill's amount and respawn timing. DisableRefill hides it and stamps the time that
 * GlobalPickupManager waits from.
 */
using UnityEngine;

public class Refill : MonoBehaviour {
	public float spawnTime;
	public float spawnTimer;
	
	public int percentageFilled;
	
	internal void DisableRefill() {
		spawnTimer = Time.time;
		gameObject.SetActive(false);
	}
}
