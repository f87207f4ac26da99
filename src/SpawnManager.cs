/*
 * Each frame, respawns any inactive player once its HealthManager spawnTime has passed since
 * death. Spawn resets health, moves the player to a random spawn point and gives it the default
 * weapon.
 */
using UnityEngine;

public class SpawnManager : MonoBehaviour {

	public GameObject[] spawnPoints;
	public GameObject[] players;
	
	internal int rNGesus;
	
	internal void Update () {
		foreach(GameObject player in players) {
			if(!player.activeSelf){
				if(Time.time >= player.GetComponent<HealthManager>().spawnTimer + player.GetComponent<HealthManager>().spawnTime) {
					Spawn(player);	
				}
			}
		}
	}
	
	internal void Spawn(GameObject playerToSpawn) {
		playerToSpawn.GetComponent<HealthManager>().currentHealth = playerToSpawn.GetComponent<HealthManager>().fullHealth;
		playerToSpawn.SetActive(true);
		// Random.Range with ints excludes the maximum, so rNGesus is a valid index for any
		// non-empty spawnPoints.
		rNGesus = Random.Range(0, spawnPoints.Length);
		playerToSpawn.transform.position = spawnPoints[rNGesus].transform.position;
		playerToSpawn.GetComponent<WeaponManager>().WeaponDefault();
	}
}
