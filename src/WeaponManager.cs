/*
 * Each frame, looks for weapon pickups within 3 units. If one differs from the held weapon, it
 * shows a prompt and swaps once Action has been held for swapTime. Weapons are matched by tag: the
 * entry in allWeapons with the pickup's tag becomes the held weapon. The weapon scripts are
 * reached through SendMessage calls such as SwitchOut, GetCrosshair and StartingAmmo.
 */
using UnityEngine;

public class WeaponManager : MonoBehaviour {
	public GUIText weaponPickupText;
	
	public float ammoGUIXOffset;
	public float ammoGUIYOffset;
	
	public GUIText ammoAndClipsIndicator;
	
	public float swapTime = 0.5f;
	
	public float swapTimer;
	
	public bool swapping;

	public GameObject currentWeapon;
	public GameObject[] allWeapons;
	
	public LayerMask mask;
	public Collider[] weaponPickups;
	
	internal WeaponPickup closestWeapon;
	
	public GUITexture crosshair;
	
	public GameObject turret;
	
	void Start () {
		swapping = false;
		weaponPickupText.enabled = false;
		currentWeapon.SendMessage("GetCrosshair", gameObject);
	}
	
	void Update () {
		ammoAndClipsIndicator.pixelOffset = new Vector2(Screen.width/4 + ammoGUIXOffset, -Screen.height/2 + ammoGUIYOffset);
		
		// The prompt is hidden first on every frame and only PickupWeapon turns it back on, so it
		// disappears as soon as no differing pickup is near.
		weaponPickupText.enabled = false;
		weaponPickups = Physics.OverlapSphere(transform.position, 3, mask);
		
		if(weaponPickups.Length > 0) {
			
			closestWeapon = weaponPickups[0].gameObject.GetComponent<WeaponPickup>();
			foreach(Collider collider in weaponPickups) {
				// Prefers the nearest pickup that differs from the held weapon; the first entry is
				// kept only if none differs, which the check below handles.
				if(collider.gameObject.tag != currentWeapon.gameObject.tag && (closestWeapon.tag == currentWeapon.tag ||
				   Vector3.Distance(transform.position, collider.gameObject.transform.position) < Vector3.Distance(transform.position, closestWeapon.transform.position)))	{
					closestWeapon = collider.gameObject.GetComponent<WeaponPickup>();
				}
			}
			
			if(closestWeapon.tag != currentWeapon.tag) {
				PickupWeapon(closestWeapon);
			} else {
				swapping = false;
			}
		} else {
			swapping = false;
		}	
		
		if(Input.GetButtonDown("PlaceTurret" + transform.root.GetComponent<MyCharacterController>().playerNumber)) {
			turret.SetActive(true);
		}
	}
	
	internal void PickupWeapon (WeaponPickup weaponToPickUp) {
		weaponPickupText.enabled = true;
		weaponPickupText.pixelOffset = new Vector2(0, Screen.height/2);
		weaponPickupText.text = "Hold X to " + weaponToPickUp.gameObject.name;
		
		if(Input.GetButton("Action" +  transform.root.GetComponent<MyCharacterController>().playerNumber)){
			// The first held frame starts the swap timer. Releasing Action or leaving range resets
			// swapping, so the hold must be unbroken. With swapTime 0.5, the swap happens on the
			// first frame at least 0.5 s after the hold began.
			if(!swapping){
				swapping = true;
				swapTimer = Time.time;
			} else {
				if(Time.time >= swapTimer + swapTime) {
					currentWeapon.SendMessage("SwitchOut");
					// If several entries in allWeapons share the tag, the last one is kept.
					foreach(GameObject go in allWeapons) {
						if(go.tag.Equals(weaponToPickUp.tag)) {
							currentWeapon = go;
						}
					}
					
					currentWeapon.SetActive(true);
					currentWeapon.SendMessage("GetCrosshair", gameObject);
					currentWeapon.SendMessage("StartingAmmo", weaponToPickUp.startingClips);
					weaponToPickUp.DisableWeaponPickup();
					weaponPickupText.enabled = false;
					swapping = false;
				}
			}
		} else {
			swapping = false;
		}
	}
	
	internal void OnCollisionEnter ( Collision other ) {
		// Ammo pickups are forwarded to whichever weapon is currently held.
		if(other.collider.gameObject.tag.Equals("Ammo")) {
			currentWeapon.SendMessage("AmmoPickup", other.gameObject);
		}
	}
	
	/// <summary>
	/// Called on respawn: switches to the Pistol-tagged weapon with 4 starting clips, whatever
	/// weapon was held before.
	/// </summary>
	internal void WeaponDefault() {
		currentWeapon.SendMessage("SwitchOut");
		foreach(GameObject go in allWeapons) {
			if(go.tag.Equals("Pistol")) {
				currentWeapon = go;
			}
		}
		currentWeapon.SetActive(true);
		currentWeapon.SendMessage("GetCrosshair", gameObject);
		currentWeapon.SendMessage("StartingAmmo", 4);
	}
}
