/*
 * Fires homing missiles for one player and shows reload progress on the shared crosshair. Update
 * fires on Fire1 while canFireMissile is set and the clip is not empty, re-arms after
 * timeBetweenShots, and locks on while Fire2 is held. It also picks one of five crosshair textures
 * from the time since shotTimer. Fire spawns a Missile carrying the owning player and the current
 * lock, and LockOn keeps that lock in step with what the launcher points at.
 */
using UnityEngine;

public class MissileLauncher : MonoBehaviour {
	
	public int clipsHeld;
	public int maxClipsHeld;
	public int ammoPerClip;
	public int ammoInCurrentClip;
	
	public float range = 100.0f;
	public GameObject shotPoint;
	
	private float shotTimer;
	public float timeBetweenShots;
	
	internal GameObject missileToLaunch;
	public GameObject originalMissile;
	public GameObject target;
	
	public WeaponManager playerWeaponManager;
	
	public GameObject shootFrom;
	
	public Texture2D missileLauncherCrossHairFull;
	public Texture2D missileLauncherCrossHairQuarter;
	public Texture2D missileLauncherCrossHairHalf;
	public Texture2D missileLauncherCrossHairThreeQuarter;
	public Texture2D missileLauncherCrossHairEmpty;
	private Rect crosshairRectangle;
	
	public int crosshairSize = 10;
	
	public int crosshairWidthOffset;
	public int crosshairHeightOffset;
	private int crosshairWidth;
	private int crosshairHeight;
	
	public GameObject player;
	
	internal bool canFireMissile = true;
	
	public GUIText ammoAndClipsIndicator;
	
	private void Awake () {
		if (crosshairSize < 1){
			crosshairSize = 1;
		}
		if (crosshairSize > 50){
			crosshairSize = 50;
		}
		// Integer division: crosshairSize 10 gives 50/10 = 5, so a 1920x1080 screen yields 384 by
		// 216, and the smaller side makes a 216-pixel square centered on the inset origin; any
		// size above 25 gives a divisor of 1 and a full-screen square.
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
		// Puts the last shot far in the past so the first shot and the full crosshair are
		// available at once.
		shotTimer = -100f;
	}
	
	private void Update () {
		if (Input.GetAxis("Fire1" + transform.root.GetComponent<MyCharacterController>().playerNumber) > 0.1 && canFireMissile && ammoInCurrentClip >0 ){
			Fire ();
		}
		else if (Time.time >= timeBetweenShots+shotTimer){
			canFireMissile = true;
		}
		

		if (Input.GetAxis("Fire2" + transform.root.GetComponent<MyCharacterController>().playerNumber) > 0.1){
			LockOn ();
		}


		if (Input.GetButtonDown ("Reload" + transform.root.GetComponent<MyCharacterController>().playerNumber)){
			Reload ();
		}	
		
		// Pinning shotTimer while the clip is empty makes the full cooldown and crosshair fill
		// start over from the moment of reloading.
		if(ammoInCurrentClip == 0){
			shotTimer = Time.time;
		}
		
		
		// With timeBetweenShots 2, the crosshair is empty for 0.5 seconds after a shot, then
		// quarter, half and three-quarter for 0.5 seconds each, and full from 2 seconds on.
		if (Time.time >= shotTimer + timeBetweenShots && ammoInCurrentClip >0){
			playerWeaponManager.crosshair.texture = missileLauncherCrossHairFull;
		}
		else if (Time.time <= shotTimer + timeBetweenShots/4 || ammoInCurrentClip <=0){
			playerWeaponManager.crosshair.texture = missileLauncherCrossHairEmpty;
		}
		else if (Time.time <= shotTimer + timeBetweenShots/4*2){
			playerWeaponManager.crosshair.texture = missileLauncherCrossHairQuarter;
		}
		else if (Time.time <= shotTimer + timeBetweenShots/4*3){
			playerWeaponManager.crosshair.texture = missileLauncherCrossHairHalf;
		}
		else if (Time.time <= shotTimer + timeBetweenShots){
			playerWeaponManager.crosshair.texture = missileLauncherCrossHairThreeQuarter;
		}
		
		ammoAndClipsIndicator.text = ammoInCurrentClip + " / " + clipsHeld;
		
	}
	
	internal void Fire(){
		ammoInCurrentClip --;
		canFireMissile = false;
		
		shotTimer = Time.time;
		
		missileToLaunch = (GameObject) Instantiate(originalMissile, shootFrom.transform.position, transform.rotation);
		missileToLaunch.GetComponent<Missile>().player = player;
		
		if (target != null){
			// SetTarget is private on Missile, so it is reached by message.
			missileToLaunch.SendMessage("SetTarget", target);
		}
	}
	
	internal void LockOn(){
		RaycastHit hit;
		
		if (Physics.Raycast (shotPoint.transform.position, transform.forward, out hit, 500f)){
			// Any hit clears the old lock first by sending NotTarget to its root. A new lock is
			// only made when the hit root is tagged Destructible, and it stores the hit collider's
			// object rather than the root.
			if (target != null){
				target.transform.root.gameObject.SendMessage("NotTarget", SendMessageOptions.DontRequireReceiver);
				target = null;
			}
			if (hit.collider.transform.root.tag.Equals("Destructible")){
				target = hit.collider.gameObject;
				target.transform.root.gameObject.GetComponent<Destructible>().Targeted (target);
			}
		}
		else if (target != null){
			target.transform.root.gameObject.SendMessage("NotTarget", SendMessageOptions.DontRequireReceiver);
			target = null;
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
	
	internal void GetCrosshair (GameObject player){
		// The pixelInset is the centered square computed in Awake.
		player.GetComponent<WeaponManager>().crosshair.texture = missileLauncherCrossHairFull;
		player.GetComponent<WeaponManager>().crosshair.pixelInset = crosshairRectangle;
	}
}
