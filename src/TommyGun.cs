/*
 * Runs an automatic hitscan gun for one player. Update reads that player's reload and fire inputs
 * each frame, and Fire spends as many rounds as fireRate allows for the elapsed time through
 * FireOneShot. Each shot casts one jittered ray, applies force, particles and damage, and raises
 * hasFired. LateUpdate turns hasFired into one muzzle flash, recoil and sound per frame. Ammo is
 * the rounds in the current clip plus spare clips, and the crosshair rectangle is sized once in
 * Awake.
 */
using UnityEngine;

public class TommyGun : MonoBehaviour
{
    //variables
    public float range = 100;
    public float fireRate = 0.5f;
    public float force = 10.0f;
    public float damage = 5.0f;
    public float accuracy = 0.02f;
    public int clipsHeld;
    public int maxClipsHeld;
    public int ammoPerClip;
    public int ammoInCurrentClip;
    public int crosshairSize = 10;

    public ParticleEmitter hitParticles;
    public ParticleSystem muzzleFlash;
    private float nextFireTime = 0;
    public GameObject shotPoint;
    private bool hasFired = false;

    public Texture2D tommyGunCrossHair;
    private Rect crosshairPosition;
    public int crosshairWidthOffset;
    public int crosshairHeightOffset;
    private int crosshairWidth;
    private int crosshairHeight;
    public WeaponManager weaponManager;

    public GUIText ammoAndClipsIndicator;

    internal MyCharacterController controller;

    private void Awake()
    {
        if (crosshairSize < 1) { crosshairSize = 1; }
        // Capped at 20, where 50 / 20 = 2 gives a crosshair at most half the smaller screen side.
        if (crosshairSize > 20) { crosshairSize = 20; }
        crosshairWidth = Screen.width / (50 / crosshairSize);
        crosshairHeight = Screen.height / (50 / crosshairSize);
        if (crosshairWidth < crosshairHeight)
        {
            crosshairHeight = crosshairWidth;
        }
        else
        {
            crosshairWidth = crosshairHeight;
        }
        // Centered on the crosshair's anchor and used unchanged, since this gun has no zoom.
        crosshairPosition = new Rect(-crosshairWidth/2, -crosshairHeight / 2, crosshairWidth, crosshairHeight);
    }

    void Start()
    {
        // Disable the emmision at start time, just to be sure
        hitParticles.emit = false;

        controller = transform.root.gameObject.GetComponent<MyCharacterController>();
    }

    void Update()
    {
        if (Input.GetButtonDown("Reload" + transform.root.GetComponent<MyCharacterController>().playerNumber))
        {
            Reload();
        }
        // Fire is called on every frame the trigger is held; the rate limit is inside Fire.
        if (Input.GetAxis("Fire1" + transform.root.GetComponent<MyCharacterController>().playerNumber) > 0.1)
        {
            Fire();
        }
        ammoAndClipsIndicator.text = ammoInCurrentClip + " / " + clipsHeld;
    }

    void LateUpdate()
    {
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
        if (clipsHeld > 0 && ammoInCurrentClip < ammoPerClip)
        {
            ammoInCurrentClip = ammoPerClip;
            clipsHeld -= 1;
        }
    }

    internal void StartingAmmo(int startingClips)
    {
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
            // Same rule as the sniper: adds the crate's percentage of maxClipsHeld, clamps, and
            // disables the crate only if the weapon was below the maximum.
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
        // If the schedule has fallen more than one interval behind, it restarts from the previous
        // frame's time, so idle time does not bank a burst. E.g. fireRate 0.5, nextFireTime 0,
        // Time.time 10, deltaTime 0.02: it becomes 9.98, one shot fires, and the next is due after
        // 10.48.
        if (Time.time - fireRate > nextFireTime)
            nextFireTime = Time.time - Time.deltaTime;
        // Several shots can fire in one frame when a frame is longer than fireRate, and the loop
        // stops once the clip reaches zero.
        while (nextFireTime < Time.time && ammoInCurrentClip != 0)
        {
            FireOneShot();
            nextFireTime += fireRate;
        }
    }

    internal void FireOneShot()
    {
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
            if (hit.collider.gameObject.name.Equals("Head"))
            {
                hit.collider.transform.root.gameObject.GetComponent<HealthManager>().ApplyDamage(damage * 2, gameObject);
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

        ammoInCurrentClip--;
        // Set once per shot but consumed once per frame by LateUpdate, so a frame with several
        // shots gives one flash, recoil and sound.
        hasFired = true;
        enabled = true;
    }
    internal void GetCrosshair(GameObject player)
    {
        // Sets its own texture and full-size rectangle instead of clearing the texture as the
        // sniper does.
        player.GetComponent<WeaponManager>().crosshair.texture = tommyGunCrossHair;
        player.GetComponent<WeaponManager>().crosshair.pixelInset = crosshairPosition;
    }
    internal void Recoil()
    {
        // Same tilt as the sniper: force / 500 degrees per frame that fired.
        controller.head.transform.localEulerAngles -= new Vector3(force / 500, 0, 0);
    }
}
