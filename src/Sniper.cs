/*
 * Runs a hitscan sniper rifle for one player. Update reads that player's reload, fire and zoom
 * inputs, gates shots on ammo and a cooldown, and shows a recharge crosshair while zoomed. Fire
 * casts one jittered ray and applies force, particles and damage. It then raises hasFired, which
 * LateUpdate consumes once to play the muzzle flash, recoil and sound. Ammo is the rounds in the
 * current clip plus spare clips. The crosshair rectangles are sized once in Awake from the screen
 * size and reused by Zoom, UnZoom and GetCrosshair.
 */
using UnityEngine;

public class Sniper : MonoBehaviour
{
    //variables
    public float range = 100;
    public float force = 10;
    public float damage = 5;
    public float accuracy = 0.02f;
    public int clipsHeld;
    public int maxClipsHeld;
    public int ammoPerClip;
    public int ammoInCurrentClip;
    public int crosshairSize = 10;

    public ParticleEmitter hitParticles;
    public ParticleSystem muzzleFlash;
    public GameObject shotPoint;
    private bool hasFired = false;
    private float shotTimer;
    public float timeBetweenShots;
    internal bool zoomed = false;
    public Camera playerCamera;
    public WeaponManager playerWeaponManager;

    public Texture2D sniperCrossHairFull;
    public Texture2D sniperCrossHairQuarter;
    public Texture2D sniperCrossHairHalf;
    public Texture2D sniperCrossHairThreeQuarter;
    public Texture2D sniperCrossHairEmpty;
    private Rect zoomedCrosshairRectangle;
    private Rect unZoomedCrosshairRectangle;
    public int crosshairWidthOffset;
    public int crosshairHeightOffset;
    private int crosshairWidth;
    private int crosshairHeight;

    public GUIText ammoAndClipsIndicator;

    internal MyCharacterController controller;

    private void Awake()
    {
        // Clamped to 1..50 so the divisor 50 / crosshairSize is never zero; the integer division
        // makes sizes step, e.g. 10 gives 50 / 10 = 5, one fifth of the screen.
        if (crosshairSize < 1) { crosshairSize = 1; }
        if (crosshairSize > 50) { crosshairSize = 50; }
        crosshairWidth = Screen.width / (50 / crosshairSize);
        crosshairHeight = Screen.height / (50 / crosshairSize);
        // Both sides take the smaller dimension to keep the crosshair square; at 1920x1080 with
        // size 10 that is min(384, 216) = 216.
        if (crosshairWidth < crosshairHeight)
        {
            crosshairHeight = crosshairWidth;
        }
        else
        {
            crosshairWidth = crosshairHeight;
        }
        // Offsets of minus half the size center the rectangle on the crosshair's anchor, e.g.
        // (-108, -108, 216, 216) for 216.
        zoomedCrosshairRectangle = new Rect(-crosshairWidth / 2, -crosshairHeight / 2, crosshairWidth, crosshairHeight);
        // One eighth of the zoomed size, centered the same way; for 216, integer division gives
        // (-13, -13, 27, 27).
        unZoomedCrosshairRectangle = new Rect(-crosshairWidth / 16, -crosshairHeight / 16, crosshairWidth / 8, crosshairHeight / 8);
    }

    void Start()
    {
        // Disable the emmision at start time, just to be sure
        hitParticles.emit = false;
        // A last-shot time far in the past lets the first shot pass the cooldown check at once,
        // provided timeBetweenShots is under 100 seconds.
        shotTimer = -100f;

        controller = transform.root.gameObject.GetComponent<MyCharacterController>();
    }

    void Update()
    {
        // Input names are the base name followed by the owner's playerNumber, e.g. player 2 reads
        // Reload2, so each player has separate bindings.
        if (Input.GetButtonDown("Reload" + transform.root.GetComponent<MyCharacterController>().playerNumber))
        {
            Reload();
        }
        // A shot needs the trigger past 0.1, a round in the clip, and timeBetweenShots elapsed
        // since shotTimer, which is stamped right after firing.
        if (Input.GetAxis("Fire1" + transform.root.GetComponent<MyCharacterController>().playerNumber) > 0.1 && ammoInCurrentClip > 0 && Time.time >= shotTimer + timeBetweenShots)
        {
            Fire();
            shotTimer = Time.time;
        }
        if (Input.GetAxis("Fire2" + transform.root.GetComponent<MyCharacterController>().playerNumber) > 0.1)
        {
            // Zoom runs only on the change into holding Fire2, and the else branch undoes it once
            // on release, so the camera is not reset every frame.
            if (!zoomed)
            {
                Zoom();
                zoomed = true;
            }
        }
        else if (Input.GetAxis("Fire2" + transform.root.GetComponent<MyCharacterController>().playerNumber) < 0.1 && zoomed)
        {
            UnZoom();
            zoomed = false;
        }
        if (zoomed)
        {
            // The texture shows cooldown progress in quarters; with timeBetweenShots 2 and a shot
            // at 10 it is empty until 10.5, quarter until 11, half until 11.5, three-quarter until
            // 12, then full if ammo remains. An empty clip shows empty.
            if (Time.time >= shotTimer + timeBetweenShots && ammoInCurrentClip > 0)
            {
                playerWeaponManager.crosshair.texture = sniperCrossHairFull;
            }
            else if (Time.time <= shotTimer + timeBetweenShots / 4 || ammoInCurrentClip <= 0)
            {
                playerWeaponManager.crosshair.texture = sniperCrossHairEmpty;
            }
            else if (Time.time <= shotTimer + timeBetweenShots/4*2)
            {
                playerWeaponManager.crosshair.texture = sniperCrossHairQuarter;
            }
            else if (Time.time <= shotTimer + timeBetweenShots/4*3)
            {
                playerWeaponManager.crosshair.texture = sniperCrossHairHalf;
            }
            else if (Time.time <= shotTimer + timeBetweenShots)
            {
                playerWeaponManager.crosshair.texture = sniperCrossHairThreeQuarter;
            }
        }
        else
        {
            // Unzoomed, the sniper shows no crosshair texture.
            playerWeaponManager.crosshair.texture = null;
        }
        ammoAndClipsIndicator.text = ammoInCurrentClip + " / " + clipsHeld;
    }

    void LateUpdate()
    {
        // Fire sets hasFired during Update and it is cleared here, so effects play once per firing
        // frame; on other frames the flash stops and the sound's loop is turned off so the current
        // play finishes.
        if (hasFired)
        {
            muzzleFlash.Play();
            Recoil();
            hasFired = false;
            if (GetComponent<AudioSource>())
            {
                GetComponent<AudioSource>().Play();
                GetComponent<AudioSource>().loop = true;
            }
        }
        else
        {
            muzzleFlash.Stop();
            if (GetComponent<AudioSource>())
            {
                GetComponent<AudioSource>().loop = false;
            }
        }
    }

    internal void Reload()
    {
        // Reloading needs a spare clip and a clip that is not full; the clip is set to
        // ammoPerClip, so rounds left in it are not returned to the spare count.
        if (clipsHeld > 0 && ammoInCurrentClip < ammoPerClip)
        {
            ammoInCurrentClip = ammoPerClip;
            clipsHeld -= 1;
        }
    }

    internal void StartingAmmo(int startingClips)
    {
        // Goes through Reload so one starting clip is loaded; e.g. 3 clips with an empty gun
        // leaves 2 spare and a full clip.
        clipsHeld = startingClips;
        Reload();
    }

    internal void SwitchOut()
    {
        clipsHeld = 0;
        ammoInCurrentClip = 0;
        gameObject.SetActive(false);
    }

    internal void AmmoPickup(GameObject ammoCrate)
    {
        if (clipsHeld < maxClipsHeld)
        {
            // Adds the crate's percentage of the maximum, e.g. 50 with maxClipsHeld 6 adds 3, then
            // clamps. The crate is disabled only if the weapon was below the maximum.
            clipsHeld += ammoCrate.GetComponent<Refill>().percentageFilled * maxClipsHeld / 100;
            if (clipsHeld > maxClipsHeld)
            {
                clipsHeld = maxClipsHeld;
            }
            ammoCrate.GetComponent<Refill>().DisableRefill();
        }
    }

    internal void Fire()
    {
        // Local forward with x and y each jittered within plus or minus accuracy, turned into
        // world space; the vector is not normalized, so its length is at least 1.
        Vector3 dir = transform.TransformDirection(new Vector3(Random.Range(-accuracy, accuracy), Random.Range(-accuracy, accuracy), Vector3.forward.z));
        RaycastHit hit;
        if (Physics.Raycast(shotPoint.transform.position, dir, out hit, range))
        {
            if (hit.rigidbody) hit.rigidbody.AddForceAtPosition(force * dir, hit.point);

            if (hitParticles)
            {
                hitParticles.transform.position = hit.point;
                hitParticles.transform.rotation = Quaternion.FromToRotation(Vector3.up, hit.normal);
                hitParticles.Emit();
            }
            // A collider named Head takes double damage and one tagged Player normal damage, both
            // through the root's HealthManager; anything else is sent BreakLeg and its root
            // ApplyDamage, which objects without those methods ignore.
            if (hit.collider.gameObject.name.Equals("Head"))
            {
                hit.collider.transform.root.gameObject.GetComponent<HealthManager>().ApplyDamage(damage*2, gameObject);
            }
            else if (hit.collider.gameObject.tag.Equals("Player"))
            {
                hit.collider.transform.root.gameObject.GetComponent<HealthManager>().ApplyDamage(damage, gameObject);
            }
            else
            {
                hit.collider.gameObject.SendMessage("BreakLeg", SendMessageOptions.DontRequireReceiver);
                hit.collider.transform.root.gameObject.SendMessage("ApplyDamage", damage, SendMessageOptions.DontRequireReceiver);
            }
        }

        // The round is spent whether or not the ray hit anything.
        ammoInCurrentClip--;
        hasFired = true;
        enabled = true;
    }

    internal void Zoom()
    {
        // Zoom narrows the view to 5 degrees and enlarges the crosshair; UnZoom restores 85
        // degrees and the small rectangle.
        playerCamera.fieldOfView = 5;
        playerWeaponManager.crosshair.pixelInset = zoomedCrosshairRectangle;
    }
    internal void UnZoom()
    {
        playerCamera.fieldOfView = 85;
        playerWeaponManager.crosshair.pixelInset = unZoomedCrosshairRectangle;
    }
    internal void GetCrosshair(GameObject player)
    {
        // Clears the texture because the sniper shows its crosshair only while zoomed.
        player.GetComponent<WeaponManager>().crosshair.texture = null;
        player.GetComponent<WeaponManager>().crosshair.pixelInset = unZoomedCrosshairRectangle;
    }
    internal void Recoil()
    {
        // Tilts the head's local x angle by force / 500 degrees, e.g. 0.02 for force 10.
        controller.head.transform.localEulerAngles -= new Vector3(force/500, 0, 0);
    }
}
