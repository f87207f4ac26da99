/*
 * Drives a fired missile that flies straight ahead at speed and turns toward target once
 * timeBeforeTracking seconds have passed. On its first collision it spawns an explosion credited
 * to player and removes itself, and a timer set in Start removes it after timeToSelfDestruct
 * seconds if it hits nothing.
 */
using UnityEngine;

public class Missile : MonoBehaviour {
	
	public GameObject explosion;
	private float timerStart;
	public GameObject target;
	private Quaternion newDirection;
	
	
	private GameObject tempExplosion;
	internal GameObject player;
	
	private float velocity;
	public float timeToSelfDestruct = 5.0f;
	public float timeBeforeTracking = 1.0f;
	public float turnSpeed = 0.01f;
	public float speed = 20.0f;
	
	private void Start () {
		Invoke ("Kill", timeToSelfDestruct);
		timerStart = Time.time;
	}
	
	private void Update () {
		GetComponent<Rigidbody>().velocity = transform.TransformDirection(new Vector3(0, 0, speed));
		
		if (target != null){
			if (Time.time >= timeBeforeTracking+timerStart ){
				newDirection = Quaternion.LookRotation (target.transform.position- transform.position);
				// Turns by a turnSpeed fraction of the remaining angle each frame, so 0.01 closes
				// 1% of the gap per frame.
				transform.rotation = Quaternion.Slerp(transform.rotation, newDirection, turnSpeed);
				
			}
		}
		
	}
	
	
	private void OnCollisionEnter (Collision collision) {
		ContactPoint contact = collision.contacts[0];
		Quaternion rotation = Quaternion.FromToRotation(Vector3.up, contact.normal);
		
		tempExplosion = (GameObject)Instantiate (explosion, contact.point, rotation);
		tempExplosion.GetComponent<Explosions>().player = player;
		
		Kill ();
	}
	
	
	private void Kill () {
		ParticleSystem particles = GetComponentInChildren<ParticleSystem>();
		if(particles){
			particles.Stop();
			
		}
		
		foreach (Transform child in transform){
			if (child.tag.Equals ("Fin")){
				Destroy (child.gameObject);
			}
		}
		// Children not tagged Fin are detached, so destroying the missile leaves them, including
		// any stopped particle system, in the scene.
		transform.DetachChildren ();
		Destroy (gameObject);
	}
	
	private void SetTarget (GameObject newTarget){
		target = newTarget;
	}
}
