/*
 * Drives a turret that turns its head toward its target while the target is in line of sight and
 * traces a beam from the barrel. The beam damages a Player while it is showing. Shots come at a
 * random interval between the min and max times, and each shot shows the line renderer for
 * lineTimeAlive seconds. Particle hits drain health; at zero the turret parts become rigidbodies
 * and are thrown apart.
 */
using UnityEngine;

public class EnemyTurretController : MonoBehaviour {
	
	public GameObject target;
	public float turnSpeed = 0.01f;
	
	public float maxTimeBetweenShots = 7;
	public float minTimeBetweenShots = 3;
	float timeToNextShot;
	public float damage = 15;
	float shotTimer;
	
	public float lineTimeAlive = 1f;
	
	public LineRenderer lineRenderer;
	
	public float health = 500;
	
	public float explosionForce = 10;
	public float explosionRadius = 10;
	
	public GameObject barrel;
	public GameObject turretHead;
	
	Quaternion newDirection;
	
	float lineTimer;
	
	public LayerMask mask;
	
	public GameObject[] turretParts;
	
	internal GameObject oldParent;
	
	void Start () {
		// oldParent is passed to HealthManager.ApplyDamage as the damager, so a kill counts for
		// the root of the former parent. It has to be read before the turret unparents itself.
		oldParent = transform.parent.gameObject;
		timeToNextShot = Random.Range(minTimeBetweenShots, maxTimeBetweenShots);
		shotTimer = Time.time;
		lineRenderer.enabled = false;
		transform.parent = null;
	}
	
	void Update () {
		
		
		RaycastHit hit;
		
		// Turning and firing only happen when the linecast's first hit on mask is the target
		// itself, so anything in between blocks both.
		if(target != null && Physics.Linecast(transform.position, target.transform.position, out hit, mask) && hit.collider.gameObject == target) {
		newDirection = Quaternion.LookRotation(target.transform.position - transform.position);
		turretHead.transform.rotation = Quaternion.Slerp(turretHead.transform.rotation, newDirection, turnSpeed);
		
		if(Physics.Raycast(barrel.transform.position, barrel.transform.up, out hit, 500f, mask))
		{
			
			lineRenderer.SetPosition(0, barrel.transform.position);
			lineRenderer.SetPosition(1, hit.point);
			

			// Damage is applied on every frame that the beam is enabled and on a Player, not once
			// per shot.
			if(lineRenderer.enabled && hit.collider.gameObject.tag.Equals("Player")) {		
				hit.collider.transform.root.gameObject.GetComponent<HealthManager>().ApplyDamage(damage, oldParent);	
			}
		}
		
		if(Time.time >= shotTimer + timeToNextShot && Physics.Raycast(barrel.transform.position, barrel.transform.up, out hit, 500f)) {
			shotTimer = Time.time;
			lineTimer = Time.time;
			lineRenderer.enabled = true;
		}	
		}

		if(Time.time > lineTimer + lineTimeAlive) {
			lineRenderer.enabled = false;
		}
		
	}
	
	void OnParticleCollision () {
		ApplyDamage(0.15f);
	}
	
	void ApplyDamage(float damage) {
		
		health -= damage;
		
		if(health <= 0) {
			foreach(GameObject go in turretParts) {
				go.AddComponent<Rigidbody>();
				go.GetComponent<Rigidbody>().useGravity = true;
				go.GetComponent<Rigidbody>().mass = 10f;
				go.GetComponent<Rigidbody>().drag = 1f;
				go.GetComponent<Rigidbody>().angularDrag = 1f;
				go.GetComponent<Rigidbody>().AddExplosionForce(explosionForce, transform.position, explosionRadius);
			}
			lineRenderer.enabled = false;
			transform.DetachChildren();
			Destroy(gameObject);
		}
	}
	
	internal void GetHealthInfo (GUIText healthInfo) {
		healthInfo.text = ((int)health).ToString();
	}
}
