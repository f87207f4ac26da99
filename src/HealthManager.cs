/*
 * Tracks a player's health and shows it on screen, and applies burn damage and health refills. On
 * death it credits a kill or a suicide in MatchStats, then deactivates the player. SpawnManager
 * later reads spawnTimer and spawnTime to bring the player back.
 */
using UnityEngine;

public class HealthManager : MonoBehaviour {
	
	public float fullHealth;
	public float currentHealth;
	
	internal float spawnTimer;
	public float spawnTime;
	
	public GUIText healthIndicator;
	public float healthXOffset;
	public float healthYOffset;
	
	public bool onFire;
	internal float fireTimer;
	public float timeToBurn;
	
	internal GameObject otherPlayer;
	
	public ParticleSystem onFireFlames;
	
	public SpawnManager spawner;
	
	public Camera playerCamera;
	
	void Start () {
		currentHealth = fullHealth;
		onFireFlames.Stop();
		spawner.Spawn(gameObject);
	}
	
	void Update () {
		healthIndicator.text = ((int)currentHealth).ToString();
		healthIndicator.pixelOffset = new Vector2(Screen.width/4 + healthXOffset, Screen.height/2 + healthYOffset);
		
		if(onFire) {
			// Burning deals 0.1 per frame until timeToBurn seconds after the last flame hit, so
			// the total burn damage depends on frame rate.
			if(Time.time >= fireTimer + timeToBurn) {
				onFire = false;
				onFireFlames.Stop();
			} else {
				ApplyDamage(0.1f, otherPlayer);
			}
		}
	}
	
	internal void OnCollisionEnter (Collision other) {
		if(other.gameObject.tag.Equals("Health")) {
			if(currentHealth < fullHealth) {
				// A refill is used only when health is below full, and the sum is capped. For
				// example, 90 of 100 plus a refill of 25 gives 100.
				currentHealth += other.gameObject.GetComponent<Refill>().percentageFilled;
				if(currentHealth > fullHealth) {
					currentHealth = fullHealth;
				}
				other.gameObject.GetComponent<Refill>().DisableRefill();
			}
		}
	}
	
	internal void OnParticleCollision(GameObject particle) {
		// Only particles whose grandparent is tagged FlameThrower count. Each hit restarts the
		// burn timer and makes the flame's root the burn damager.
		if(particle.transform.parent.transform.parent.gameObject.tag.Equals("FlameThrower")){
			ApplyDamage(0.15f, particle.transform.root.gameObject);
			onFire = true;
			onFireFlames.Play();
			fireTimer = Time.time;
			otherPlayer = particle.transform.root.gameObject;
		}
	}
	
	internal void ApplyDamage(float damage, GameObject damager) {
		currentHealth -= damage;
		if(currentHealth <= 0) {
			// Damage whose root is this player counts as a suicide; any other root gets a kill
			// added to its MatchStats.
			if(damager.transform.root.gameObject != gameObject){
				damager.transform.root.gameObject.GetComponent<MatchStats>().kills++;
				
			} else {
				gameObject.GetComponent<MatchStats>().suicides++;
			}
			Death();
		}
	}
	
	internal void Death() {
		spawnTimer = Time.time;
		playerCamera.fieldOfView = 85;
		gameObject.SetActive(false);
	}
	
	internal void GetHealthInfo (GUIText healthInfo) {
		healthInfo.text = ((int)currentHealth).ToString();
	}
}
