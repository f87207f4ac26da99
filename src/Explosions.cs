/*
 * Runs once on spawn. It finds colliders in an inner and an outer sphere, breaks Destructible
 * roots in the inner one, and pushes rigidbodies and deals distance-scaled damage in both. It then
 * plays the sound and particles and schedules its own removal. A collider inside both radii is
 * handled in both passes, so it takes force and damage twice. player is passed as the damager, so
 * a kill on a Player is credited to it.
 */
using UnityEngine;

public class Explosions : MonoBehaviour {
	
	float timeStamp;
	
	public float explosionTime = 1f;
	public float primaryExplosionRadius = 5f;	
	public float secondaryExplosionRadius = 10f;	
	public float explosionPower = 10f;
	public float explosionDamage = 100f;
	
	
	internal GameObject player;
	
	void Start () {
		Vector3 explosionPos = transform.position;
		
		Collider[] colliders = Physics.OverlapSphere (explosionPos, primaryExplosionRadius);
			
		foreach (Collider hit in colliders) {
			
			
			if(hit.gameObject.transform.root.gameObject.tag.Equals("Destructible")) {
				hit.gameObject.transform.root.gameObject.GetComponent<Destructible>().Destruction(gameObject);
			}
			
			if(hit.GetComponent<Rigidbody>())
				hit.GetComponent<Rigidbody>().AddExplosionForce (explosionPower, explosionPos, primaryExplosionRadius, 3.0f);
			
			Vector3 closestPoint = hit.ClosestPointOnBounds(explosionPos);
			
			
			float distance = Vector3.Distance(closestPoint, explosionPos);
			
			// hitPoints falls off with distance, from full damage at the centre to zero at the
			// edge.
			double hitPoints = 1 - Mathf.Clamp01(distance / primaryExplosionRadius);
			hitPoints *= explosionDamage;

		
			
			if(hit.transform.root.gameObject.tag.Equals("Player")) {
				// A player can own several colliders in the array. Once one hit kills them, this
				// check stops the rest from counting another kill.
				if(hit.transform.root.gameObject.GetComponent<HealthManager>().currentHealth > 0) {
					hit.transform.root.gameObject.GetComponent<HealthManager>().ApplyDamage((float)hitPoints, player);	
				}
				
			} else {
				// Other roots receive ApplyDamage as a message; roots without that method are
				// skipped silently.
				hit.GetComponent<Collider>().transform.root.gameObject.SendMessage("ApplyDamage", (float)hitPoints, SendMessageOptions.DontRequireReceiver);
			}
		}
		
		GetComponent<AudioSource>().Play();
		
		colliders = Physics.OverlapSphere (explosionPos, secondaryExplosionRadius);
			
		foreach (Collider hit in colliders) {
			if(hit.GetComponent<Rigidbody>())
				hit.GetComponent<Rigidbody>().AddExplosionForce (explosionPower, explosionPos, secondaryExplosionRadius, 3.0f);
			
			Vector3 closestPoint = hit.ClosestPointOnBounds(explosionPos);
			
			
			float distance = Vector3.Distance(closestPoint, explosionPos);
			
			// For example, with radius 10 and explosionDamage 100, a collider whose nearest bounds
			// point is 4 units away takes (1 - 0.4) * 100 = 60 in this pass.
			double hitPoints = 1 - Mathf.Clamp01(distance / secondaryExplosionRadius);
			hitPoints *= explosionDamage;

			if(hit.transform.root.gameObject.tag.Equals("Player")) {
				if(hit.transform.root.gameObject.GetComponent<HealthManager>().currentHealth > 0) {
					hit.transform.root.gameObject.GetComponent<HealthManager>().ApplyDamage((float)hitPoints, player);	
				}
			} else {
				hit.GetComponent<Collider>().transform.root.gameObject.SendMessage("ApplyDamage", (float)hitPoints, SendMessageOptions.DontRequireReceiver);
			}
			
		}
		
		if(GetComponent<ParticleSystem>()) {
			timeStamp = Time.time;
			GetComponent<ParticleSystem>().Play();	
		}
		
		// The delay covers the emission time, the particle lifetime and one extra second, so the
		// last particles can finish before the object is removed.
		Destroy(gameObject, explosionTime + GetComponent<ParticleSystem>().startLifetime + 1);
		
	}
	
	void Update () {
		if(Time.time > timeStamp + explosionTime) {
			GetComponent<ParticleSystem>().Stop();
		}
	}
}
