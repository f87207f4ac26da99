/*
 * Implements a semi-automatic hitscan pistol for one player. Update handles reload and fires once
 * per trigger press. Fire casts one jittered ray that pushes rigidbodies, shows impact particles
 * and deals damage, and it sets hasFired, which LateUpdate consumes to play the muzzle flash,
 * sound and recoil once. Awake builds the crosshair square, and GetCrosshair hands it to the
 * WeaponManager.
 */
using UnityEngine;

public class Pistol : MonoBehaviour {

	public int clipsHeld;
	public int maxClipsHeld;
	public int ammoPerClip;
	public int ammoInCurrentClip;
	
	public float range = 100.0f;
	public float force = 10.0f;
	public float damage = 5.0f;
	public float accuracy = 0.02f;
	
	public ParticleEmitter hitParticles;
	public ParticleSystem muzzleFlash;
	public GameObject shotPoint;
	private bool hasFired;
	
	public Texture2D pistolCrossHair;
	
	private Rect crosshairPosition;
	internal MyCharacterController controller;	
	public int crosshairSize = 10;
	
	public int crosshairWidthOffset;
	public int crosshairHeightOffset;
	private int crosshairWidth;
	private int crosshairHeight;
	
	public GUIText ammoAndClipsIndicator;
	
	
	
	internal bool canShoot = true;
	
	private void Awake () {
		if (crosshairSize < 1){
			crosshairSize = 1;
		}
		if (crosshairSize > 20){
			crosshairSize = 20;
		}
		// crosshairSize is capped at 20 here, so 50/crosshairSize is at least 2 and the square is
		// at most half the smaller screen side.
		crosshairWidth = Screen.width/(50/crosshairSize);
		crosshairHeight = Screen.height/(50/crosshairSize);
		
		if (crosshairWidth <crosshairHeight){
			crosshairHeight = crosshairWidth;
		}
		else {
			crosshairWidth = crosshairHeight;
		}
		
		crosshairPosition = new Rect (-crosshairWidth/2 ,-crosshairHeight/2 ,crosshairWidth, crosshairHeight);
		
		
	}
	
	private void Start () {
		// The emitter then only shows the bursts that Fire triggers with Emit.
		hitParticles.emit = false;
		controller = transform.root.gameObject.GetComponent<MyCharacterController>();
	}
	
	private void Update () {
		// Reload is read before the trigger, so a reload and a shot in the same frame fire from
		// the new clip.
		if (Input.GetButtonDown ("Reload" + transform.root.GetComponent<MyCharacterController>().playerNumber)){
			Reload ();
		}	
		
		if (Input.GetAxis("Fire1" + transform.root.GetComponent<MyCharacterController>().playerNumber) > 0.1 && ammoInCurrentClip >0 && canShoot){
			Fire ();
		}
		else if (Input.GetAxis("Fire1" + transform.root.GetComponent<MyCharacterController>().playerNumber) < 0.1){
			canShoot = true;
		}
		
		ammoAndClipsIndicator.text = ammoInCurrentClip + " / " + clipsHeld;
		
	}
	
	private void LateUpdate () {
		if (hasFired){
			muzzleFlash.Play ();
			Recoil ();
			hasFired = false;
			
			if(GetComponent<AudioSource>()){
				GetComponent<AudioSource>().Play();
				// The frame after a shot clears loop, so the sound plays through once.
				GetComponent<AudioSource>().loop = true;
			}
			
		}
		else{
			muzzleFlash.Stop ();
			
			if(GetComponent<AudioSource>()){
				GetComponent<AudioSource>().loop = false;
			}
			
			
		}
	}
	
	internal void Reload(){
		if (clipsHeld > 0 && ammoInCurrentClip < ammoPerClip){
			ammoInCurrentClip = ammoPerClip;
			clipsHeld --;
		}
	}
	internal void StartingAmmo(int startingClips){
		clipsHeld = startingClips;
		Reload ();
	}
	
	internal void SwitchOut(){
		clipsHeld = 0;
		ammoInCurrentClip  = 0;
		
		
		gameObject.SetActive(false);
	}
	
	internal void AmmoPickup(GameObject ammoCrate){
		if (clipsHeld < maxClipsHeld){
			clipsHeld += ammoCrate.GetComponent<Refill>().percentageFilled*maxClipsHeld/100;
			
			if (clipsHeld > maxClipsHeld){
				clipsHeld = maxClipsHeld;
			}
			
			ammoCrate.GetComponent<Refill>().DisableRefill();
		}
		
		
	}
	
	
	internal void Fire(){
		canShoot = false;
		// Local direction (x, y, 1) with x and y within accuracy; 0.02 tilts the ray by at most
		// about 1.1 degrees on each axis.
		Vector3 direction = transform.TransformDirection(new Vector3(Random.Range(-accuracy, accuracy), Random.Range(-accuracy, accuracy), Vector3.forward.z));
		RaycastHit hit;
		if (Physics.Raycast (shotPoint.transform.position, direction, out hit, range)){
			if (hit.rigidbody){
				hit.rigidbody.AddForceAtPosition(force*direction, hit.point);
			}
			if (hitParticles){
				hitParticles.transform.position = hit.point;
				hitParticles.transform.rotation = Quaternion.FromToRotation(Vector3.up, hit.normal);
				hitParticles.Emit ();
			}
			
			// Order matters: a collider named Head gets double damage through the root
			// HealthManager and one tagged Player gets normal damage. Anything else is sent
			// BreakLeg and ApplyDamage by message, with neither needing a receiver.
			if (hit.collider.gameObject.name.Equals("Head")){
				hit.collider.transform.root.gameObject.GetComponent<HealthManager>().ApplyDamage(damage*2, gameObject);
			}
			else if (hit.collider.gameObject.tag.Equals("Player")){
				hit.collider.transform.root.gameObject.GetComponent<HealthManager>().ApplyDamage(damage, gameObject);
			}
			else {
				hit.collider.gameObject.SendMessage("BreakLeg", SendMessageOptions.DontRequireReceiver);
				hit.collider.transform.root.gameObject.SendMessage("ApplyDamage", damage, SendMessageOptions.DontRequireReceiver);
			}
			
		}
		
		// A round is spent whether or not the ray hits.
		ammoInCurrentClip --;
		hasFired = true;
		enabled = true;
		
	}
	
	internal void GetCrosshair (GameObject player){
		player.GetComponent<WeaponManager>().crosshair.texture = pistolCrossHair;
		player.GetComponent<WeaponManager>().crosshair.pixelInset = crosshairPosition;
	}
	internal void Recoil(){
		// Subtracting from the local x angle tilts the head up by force/500 degrees, which is 0.02
		// with the default force of 10.
		controller.head.transform.localEulerAngles -= new Vector3(force/500, 0, 0);
	}
}
