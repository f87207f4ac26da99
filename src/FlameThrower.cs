/*
 * Runs a twin-nozzle flamethrower for one player, reading the Fire1 and Reload inputs suffixed
 * with that player's number from the root MyCharacterController. Each frame Update starts or stops
 * both particle systems and charges one round of the clip for every ten frames the trigger is held
 * with ammo. It also writes "clip / spare clips" to the HUD text. Reload, StartingAmmo, SwitchOut
 * and AmmoPickup share those clip counters with whatever code calls them.
 */
using UnityEngine;

public class FlameThrower : MonoBehaviour {

	public int clipsHeld;
	public int maxClipsHeld;
	public int ammoPerClip;
	public int ammoInCurrentClip;

	private int particlesEmitted;


	public ParticleSystem leftFlameThrower;
	public ParticleSystem rightFlameThrower;
	public GUIText ammoAndClipsIndicator;
	
	
	
	
	
	internal bool canShoot = true;
	
	private void Start () {
		leftFlameThrower.Stop ();
		rightFlameThrower.Stop ();
		particlesEmitted = 0;

	}
	
	private void Update () {
		// canShoot makes Play run once per trigger press instead of restarting both systems every
		// frame; the stop branch below sets it again.
		if (Input.GetAxis("Fire1" + transform.root.GetComponent<MyCharacterController>().playerNumber) > 0.1 && ammoInCurrentClip > 0 && canShoot){
			leftFlameThrower.Play();
			rightFlameThrower.Play();
			canShoot = false;
		}
		
		if (Input.GetAxis("Fire1" + transform.root.GetComponent<MyCharacterController>().playerNumber) < 0.1 || ammoInCurrentClip <= 0){
			leftFlameThrower.Stop();
			rightFlameThrower.Stop();
			canShoot = true;
		}

		// Counts frames, not real particles: with ammoInCurrentClip at 5, holding the trigger
		// empties the clip after about 50 frames.
		if (Input.GetAxis("Fire1" + transform.root.GetComponent<MyCharacterController>().playerNumber) > 0.1 && ammoInCurrentClip > 0){
			particlesEmitted ++;
		}

		// With the counter reset every time it reaches 10, this always subtracts exactly one; ammo
		// can reach zero but not go negative.
		if (particlesEmitted >= 10){
			ammoInCurrentClip -= particlesEmitted / 10;
			particlesEmitted = 0;

		}

		if (Input.GetButtonDown ("Reload" + transform.root.GetComponent<MyCharacterController>().playerNumber)){
			Reload ();
		}	

		ammoAndClipsIndicator.text = ammoInCurrentClip + " / " + clipsHeld;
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
		leftFlameThrower.Stop ();
		rightFlameThrower.Stop ();
		
		
		gameObject.SetActive(false);
	}
	
	internal void AmmoPickup(GameObject ammoCrate){
		if (clipsHeld < maxClipsHeld){
			// Integer arithmetic: a crate at 50 percent with maxClipsHeld 3 adds 150/100 = 1 clip,
			// and the crate is only used up when the player was below the cap.
			clipsHeld += ammoCrate.GetComponent<Refill>().percentageFilled*maxClipsHeld/100;
			
			if (clipsHeld > maxClipsHeld){
				clipsHeld = maxClipsHeld;
			}
			
			ammoCrate.GetComponent<Refill>().DisableRefill();
		}
		
		
	}
	
	internal void GetCrosshair (GameObject player){
		player.GetComponent<WeaponManager>().crosshair.texture = null;
	}
}
