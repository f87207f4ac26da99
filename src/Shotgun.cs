/*
 * Implements an automatic shotgun for one player that fires numberOfPellets hitscan rays per
 * shell, at most one shell every timeBetweenShots seconds. Start clones one impact emitter per
 * pellet into pelletFlashes so every pellet in a blast can show its own impact, and Fire indexes
 * that list by pellet number. Update picks a crosshair texture from the time since the last shell.
 * LateUpdate turns the hasFired flag from Fire into muzzle flash, sound and recoil.
 */
using UnityEngine;
using System.Collections.Generic;

public class Shotgun : MonoBehaviour {

	public int clipsHeld;
	public int maxClipsHeld;
	public int ammoPerClip;
	public int ammoInCurrentClip;
	
	public float range = 50.0f;
	public float force = 2000.0f;
	public float damage = 1.0f;
	public float accuracy = 0.5f;
	
	public GameObject hitParticles;
	private GameObject newParticles;
	
	public ParticleSystem muzzleFlash;
	public GameObject shotPoint;
	private bool hasFired;
	
	private float shotTimer;
	public float timeBetweenShots;
	
	public Camera playerCamera;
	public WeaponManager playerWeaponManager;
	
	public int numberOfPellets;
	public List<ParticleEmitter> pelletFlashes;
	
	public Texture2D shotgunCrossHairFull;
	public Texture2D shotgunCrossHairQuarter;
	public Texture2D shotgunCrossHairHalf;
	public Texture2D shotgunCrossHairThreeQuarter;
	public Texture2D shotgunCrossHairEmpty;
	private Rect crosshairRectangle;
	internal MyCharacterController controller;	
	public int crosshairSize = 10;
	
	public int crosshairWidthOffset;
	public int crosshairHeightOffset;
	private int crosshairWidth;
	private int crosshairHeight;
	
	public GUIText ammoAndClipsIndicator;
	
	
	
	
	
	
	
	
	private void Awake () {
		if (crosshairSize < 1){
			crosshairSize = 1;
		}
		if (crosshairSize > 50){
			crosshairSize = 50;
		}
		crosshairWidth = Screen.width/(50/crosshairSize);
		crosshairHeight = Screen.height/(50/crosshairSize);
		
		if (crosshairWidth <crosshairHeight){
			crosshairHeight = crosshairWidth;
		}
		else {
			crosshairWidth = crosshairHeight;
		}
		
		crosshairRectangle = new Rect (-crosshairWidth/2 ,-crosshairHeight/2 ,crosshairWidth, crosshairHeight);
		
		
	}
	
	private void Start () {
		// emit is switched off on the template before cloning, so the pellet emitters made below
		// start silent too.
		hitParticles.GetComponent<ParticleEmitter>().emit = false;
		// Far-past timestamp so the cooldown does not hold back the first shell.
		shotTimer = -100f;
		
		// pelletFlashes[i] in Fire needs an entry for every pellet, which this loop supplies.
		for (int i = 0; i < numberOfPellets; i ++){
			newParticles = Instantiate(hitParticles) as GameObject;
			pelletFlashes.Add (newParticles.GetComponent<ParticleEmitter>());
		}
		controller = transform.root.gameObject.GetComponent<MyCharacterController>();
		
	}
	
	private void Update () {
		if (Input.GetButtonDown ("Reload" + transform.root.GetComponent<MyCharacterController>().playerNumber)){
			Reload ();
		}	
		
		// No trigger release is needed: holding Fire1 fires again every timeBetweenShots seconds,
		// because shotTimer restarts after each shell.
		if (Input.GetAxis("Fire1" + transform.root.GetComponent<MyCharacterController>().playerNumber) > 0.1 && ammoInCurrentClip >0&& Time.time >= shotTimer + timeBetweenShots){
			Fire ();
			shotTimer = Time.time;
		}
		
		if (Time.time >= shotTimer + timeBetweenShots && ammoInCurrentClip >0){
			playerWeaponManager.crosshair.texture = shotgunCrossHairFull;
		}
		else if (Time.time <= shotTimer + timeBetweenShots/4 || ammoInCurrentClip <=0){
			playerWeaponManager.crosshair.texture = shotgunCrossHairEmpty;
		}
		else if (Time.time <= shotTimer + timeBetweenShots/4*2){
			playerWeaponManager.crosshair.texture = shotgunCrossHairQuarter;
		}
		else if (Time.time <= shotTimer + timeBetweenShots/4*3){
			playerWeaponManager.crosshair.texture = shotgunCrossHairHalf;
		}
		else if (Time.time <= shotTimer + timeBetweenShots){
			playerWeaponManager.crosshair.texture = shotgunCrossHairThreeQuarter;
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
		
		for (int i = 0; i < numberOfPellets; i ++){
			// accuracy 0.5 spreads each pellet by up to about 26.6 degrees per axis, the angle
			// whose tangent is 0.5.
			Vector3 direction = transform.TransformDirection(new Vector3(Random.Range(-accuracy, accuracy), Random.Range(-accuracy, accuracy), Vector3.forward.z));
			
			RaycastHit hit;
			if (Physics.Raycast (shotPoint.transform.position, direction, out hit, range)){
				if (hit.rigidbody){
					hit.rigidbody.AddForceAtPosition(force*direction, hit.point);
				}
				// Checks the template, then moves this pellet's own clone to the hit point with
				// its up axis along the surface normal.
				if (hitParticles){
					pelletFlashes[i].transform.position = hit.point;
					pelletFlashes[i].transform.rotation = Quaternion.FromToRotation(Vector3.up, hit.normal);
					pelletFlashes[i].Emit ();
				}
				
				// Each pellet damages on its own: with damage 1 and eight pellets striking a Head
				// collider, the target takes 16.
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
		}
		
		// One shell is spent per blast, however many pellets there are.
		ammoInCurrentClip --;
		hasFired = true;
		enabled = true;
	}
	
	internal void GetCrosshair (GameObject player){
		player.GetComponent<WeaponManager>().crosshair.texture = shotgunCrossHairFull;
		player.GetComponent<WeaponManager>().crosshair.pixelInset = crosshairRectangle;
	}
	
	internal void Recoil(){
		// force also sets recoil here: the default 2000 gives 2000/30, about 66.7 degrees of
		// upward head tilt per shell.
		controller.head.transform.localEulerAngles -= new Vector3(force/30, 0, 0);
	}
}
