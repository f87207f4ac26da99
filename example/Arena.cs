// The host's part: creates in code what the game's scene would hold. Blank textures stand in for the art.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the whole arena in code and keeps references to its parts for the host; Program.Hud reads
/// huds to print each player's texts.
/// </summary>
public class Arena
{
	/// <summary>
	/// Masks built from these are 1 &lt;&lt; 8 = 256 for players and 1 &lt;&lt; 9 = 512 for
	/// pickups. Layer 2, used below for feet, ladder and player triggers, is left out of
	/// Physics.DefaultRaycastLayers, which is ~(1 &lt;&lt; 2).
	/// </summary>
	public const int PlayersLayer = 8, PickupsLayer = 9;
	/// <summary>
	/// Indexed by player, 0 or 1. Create fills players before either player is wired; CreatePlayer
	/// fills huds[i] and turrets[i].
	/// </summary>
	public GameObject[] players = new GameObject[2], huds = new GameObject[2], turrets = new GameObject[2];
	public GameObject[] spawnPoints, pieces, legs;
	public GameObject tower, ladder, mirror, organiser, ammo, health, missileTemplate, explosionTemplate;
	public WeaponPickup[] weaponPickups;
	/// <summary>
	/// Holds the top-level objects made by Root. They start inactive and Build switches them all
	/// on.
	/// </summary>
	readonly List<GameObject> roots = new List<GameObject>();

	/// <summary>Empties the world and builds the arena; the objects wake once their fields are set, as a scene's do.</summary>
	public static Arena Build()
	{
		World.Clear();
		var arena = new Arena();
		arena.Create();
		// The explosion and missile templates are made with Make, not Root, so they are never in
		// this list.
		foreach (var root in arena.roots) root.SetActive(true);
		return arena;
	}

	void Create()
	{
		// The explosion template comes first because the missile template points at it. The
		// missile template must exist before CreatePlayer hands it to each launcher.
		explosionTemplate = Make("Explosion", null, Vector3.zero);
		// A template is never activeInHierarchy. Clone in Instantiate copies active but not
		// template, so each copy takes part in the world.
		explosionTemplate.template = true;
		explosionTemplate.AddComponent<Explosions>().explosionPower = 500;
		explosionTemplate.AddComponent<ParticleSystem>();
		explosionTemplate.AddComponent<AudioSource>();

		missileTemplate = Make("Missile", null, Vector3.zero);
		missileTemplate.template = true;
		missileTemplate.AddComponent<Rigidbody>().useGravity = false;
		Box(missileTemplate, V(0.3f, 0.3f, 0.8f));
		var missile = missileTemplate.AddComponent<Missile>();
		missile.explosion = explosionTemplate;
		missile.timeBeforeTracking = 0.3f;
		missile.turnSpeed = 0.1f;
		Make("Fin", missileTemplate, V(0, 0, -0.4f), "Fin");
		Make("Trail", missileTemplate, V(0, 0, -0.4f)).AddComponent<ParticleSystem>();

		// The floor box spans y from -1 to 0, so its top is at 0. A player placed at y 1 with a
		// box 2 high rests with its bottom on it.
		Box(Root("Floor", V(0, -0.5f, 0)), V(60, 1, 60));
		// Four points 8 apart along x; only the first two set the players' start positions.
		spawnPoints = new[] { Root("Spawn1", V(-12, 1, -8)), Root("Spawn2", V(-4, 1, -8)), Root("Spawn3", V(4, 1, -8)), Root("Spawn4", V(12, 1, -8)) };
		var spawner = Root("SpawnManager", Vector3.zero).AddComponent<SpawnManager>();
		spawner.spawnPoints = spawnPoints;
		// The same array object is handed over before the next line fills it, so the spawner sees
		// both players once they exist.
		spawner.players = players;
		// Both players are made before either is wired, because CreatePlayer(0) aims its turret at
		// players[1].
		for (int i = 0; i < 2; i++) players[i] = Root("Player" + (i + 1), spawnPoints[i].transform.position, "Player");
		for (int i = 0; i < 2; i++) CreatePlayer(i, spawner);

		// Made before the pickups and refills, which Make and Refill parent under it. As a root it
		// stays inactive until Build.
		organiser = Root("Pickups", Vector3.zero);
		organiser.AddComponent<OrganizationalDeparenting>();
		var names = new[] { "TommyGun", "Shotgun", "Sniper", "MissileLauncher", "FlameThrower" };
		weaponPickups = new WeaponPickup[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			// x = -20 + 10 * i puts the five pickups at -20, -10, 0, 10 and 20 on the line z =
			// -20. Their layer matches the weapon manager's mask of 512.
			var pickup = Make(names[i], organiser, V(-20 + 10 * i, 0.5f, -20), names[i], PickupsLayer);
			Box(pickup, V(1, 1, 1)).isTrigger = true;
			weaponPickups[i] = pickup.AddComponent<WeaponPickup>();
			weaponPickups[i].spawnTime = 10;
			weaponPickups[i].startingClips = 3;
		}
		// Ammo sits at x -20 and health at x 20, both on z = 0. refillSpawns below keeps that
		// order, ammo first.
		ammo = Refill("Ammo", V(-20, 0.4f, 0));
		health = Refill("Health", V(20, 0.4f, 0));
		var manager = Make("GlobalPickupManager", organiser, Vector3.zero).AddComponent<GlobalPickupManager>();
		manager.weaponSpawns = weaponPickups;
		manager.refillSpawns = new[] { ammo.GetComponent<Refill>(), health.GetComponent<Refill>() };

		// Made before the pieces, since Piece parents each one under tower.
		tower = Root("Tower", V(0, 0, 15), "Destructible");
		var material = new Material { name = "Stone" };
		// With the tower at y 0, the platform spans y 3.0 to 3.5 and the wall stands on it from
		// 3.5 to 6.5. The legs span 0.5 to 3.0 at x ±2.3, meeting the platform's underside just
		// outside its half-width of 2. All four pieces share one Material, which is also the
		// destructible's regularMaterial.
		pieces = new[] { Piece("Platform", V(0, 3.25f, 0), V(4, 0.5f, 4), material), Piece("Wall", V(0, 5, 1.75f), V(4, 3, 0.5f), material) };
		legs = new[] { Piece("Leg", V(-2.3f, 1.75f, 0), V(0.4f, 2.5f, 0.4f), material), Piece("Leg", V(2.3f, 1.75f, 0), V(0.4f, 2.5f, 0.4f), material) };
		foreach (var leg in legs) leg.AddComponent<DetachLegs>();
		// Physics.Step does not move kinematic bodies. Neither the legs nor the tower have a
		// Rigidbody, so the legs' colliders have no attached body.
		foreach (var piece in pieces) piece.AddComponent<Rigidbody>().isKinematic = true;
		// The trigger, 2 by 5 by 1 and centred 2.5 up, covers y 0 to 5 in front of the platform at
		// world z 12.4.
		ladder = Make("Ladder", tower, V(0, 2.5f, -2.6f), layer: 2);
		Box(ladder, V(2, 5, 1)).isTrigger = true;
		ladder.AddComponent<ClimbTriggers>();
		var destructible = tower.AddComponent<Destructible>();
		destructible.regularMaterial = material;
		destructible.triggersToBeDisabled = new List<GameObject> { ladder };

		mirror = Root("Mirror", V(0, 2, -28));
		// This reads the first player's MatchStats, so it must follow CreatePlayer. Only that
		// player's camera object goes to the mirror.
		mirror.AddComponent<MirrorCalculator>().playerCamera = players[0].GetComponent<MatchStats>().playerCamera;
	}

	/// <summary>
	/// Wires the object that Create already made at players[i]. It reads the other player through
	/// players[1 - i].
	/// </summary>
	void CreatePlayer(int i, SpawnManager spawner)
	{
		var player = players[i];
		// Body and head share layer 8, the only layer in MatchStats' mask of 256.
		player.layer = PlayersLayer;
		player.AddComponent<Rigidbody>();
		Box(player, V(1, 2, 1));
		// Centred 1.25 above the body's centre with a half-height of 0.25, the head spans 1.0 to
		// 1.5, right on top of the body box, whose top is at 1.
		var head = Make("Head", player, V(0, 1.25f, 0), "Player", PlayersLayer);
		Box(head, V(0.5f, 0.5f, 0.5f));
		var camera = Make("Camera", head, Vector3.zero).AddComponent<Camera>();
		camera.fieldOfView = 85;

		// Program.Hud walks the HUD's children in the order made here: health, ammo, score,
		// pickup, target. The crosshair has no GUIText, so Hud skips it.
		var hud = huds[i] = Make("HUD", player, Vector3.zero);
		GUIText Text(string name) => Make(name, hud, Vector3.zero).AddComponent<GUIText>();
		GUIText healthText = Text("health"), ammoText = Text("ammo"), scoreText = Text("score"), pickupText = Text("pickup"), targetText = Text("target");
		var crosshair = Make("crosshair", hud, Vector3.zero).AddComponent<GUITexture>();

		var controller = player.AddComponent<MyCharacterController>();
		controller.playerNumber = i + 1;
		controller.moveSpeed = 5;
		controller.sprintSpeed = 10;
		controller.rotationSpeed = 3;
		controller.jumpForce = 300;
		controller.head = head;
		controller.guiToDetach = hud;

		// With the player at y 1, the feet trigger spans world y -0.1 to 0.1, so it overlaps the
		// floor's top at 0.
		var feet = Make("Feet", player, V(0, -1, 0), layer: 2);
		Box(feet, V(0.8f, 0.2f, 0.8f)).isTrigger = true;
		feet.AddComponent<JumpCheck>().playerController = controller;
		var playerTrigger = Make("PlayerTrigger", player, Vector3.zero, "PlayerTrigger", 2);
		Box(playerTrigger, V(1, 2, 1)).isTrigger = true;

		var healthManager = player.AddComponent<HealthManager>();
		healthManager.fullHealth = 100;
		healthManager.spawnTime = 3;
		healthManager.timeToBurn = 2;
		healthManager.healthIndicator = healthText;
		healthManager.onFireFlames = Make("OnFire", player, Vector3.zero).AddComponent<ParticleSystem>();
		healthManager.spawner = spawner;
		healthManager.playerCamera = camera;

		var stats = player.AddComponent<MatchStats>();
		stats.playerCamera = camera.gameObject;
		stats.targetHealth = targetText;
		stats.mask = 1 << PlayersLayer;
		stats.score = scoreText;

		// Weapon<T> overwrites shotPoint, hit and flash on every call, so each weapon's
		// assignments must come right after its own call.
		var pistol = Weapon<Pistol>(head, out var shotPoint, out var hit, out var flash);
		pistol.shotPoint = shotPoint;
		pistol.hitParticles = hit;
		pistol.muzzleFlash = flash;
		pistol.ammoAndClipsIndicator = ammoText;
		(pistol.maxClipsHeld, pistol.ammoPerClip, pistol.damage) = (8, 10, 10);
		pistol.pistolCrossHair = Art("pistolCrossHair");

		var tommyGun = Weapon<TommyGun>(head, out shotPoint, out hit, out flash);
		tommyGun.shotPoint = shotPoint;
		tommyGun.hitParticles = hit;
		tommyGun.muzzleFlash = flash;
		tommyGun.ammoAndClipsIndicator = ammoText;
		(tommyGun.maxClipsHeld, tommyGun.ammoPerClip, tommyGun.fireRate) = (6, 30, 0.1f);
		tommyGun.tommyGunCrossHair = Art("tommyGunCrossHair");

		// Added after the tommy gun because the next line hands it to the tommy gun. The shotgun,
		// sniper and launcher take it too.
		var weaponManager = player.AddComponent<WeaponManager>();
		tommyGun.weaponManager = weaponManager;

		var shotgun = Weapon<Shotgun>(head, out shotPoint, out hit, out flash);
		shotgun.shotPoint = shotPoint;
		// The shotgun takes the emitter's GameObject rather than the ParticleEmitter itself.
		shotgun.hitParticles = hit.gameObject;
		shotgun.muzzleFlash = flash;
		shotgun.ammoAndClipsIndicator = ammoText;
		(shotgun.maxClipsHeld, shotgun.ammoPerClip, shotgun.numberOfPellets, shotgun.timeBetweenShots) = (6, 6, 8, 1);
		(shotgun.damage, shotgun.force, shotgun.accuracy) = (4, 300, 0.1f);
		shotgun.playerCamera = camera;
		shotgun.playerWeaponManager = weaponManager;
		shotgun.pelletFlashes = new List<ParticleEmitter>();
		(shotgun.shotgunCrossHairFull, shotgun.shotgunCrossHairQuarter, shotgun.shotgunCrossHairHalf, shotgun.shotgunCrossHairThreeQuarter, shotgun.shotgunCrossHairEmpty) =
			(Art("shotgunFull"), Art("shotgunQuarter"), Art("shotgunHalf"), Art("shotgunThreeQuarter"), Art("shotgunEmpty"));

		var sniper = controller.sniper = Weapon<Sniper>(head, out shotPoint, out hit, out flash);
		sniper.shotPoint = shotPoint;
		sniper.hitParticles = hit;
		sniper.muzzleFlash = flash;
		sniper.ammoAndClipsIndicator = ammoText;
		(sniper.maxClipsHeld, sniper.ammoPerClip, sniper.timeBetweenShots, sniper.damage, sniper.range) = (5, 5, 1.5f, 50, 300);
		sniper.playerCamera = camera;
		sniper.playerWeaponManager = weaponManager;
		(sniper.sniperCrossHairFull, sniper.sniperCrossHairQuarter, sniper.sniperCrossHairHalf, sniper.sniperCrossHairThreeQuarter, sniper.sniperCrossHairEmpty) =
			(Art("sniperFull"), Art("sniperQuarter"), Art("sniperHalf"), Art("sniperThreeQuarter"), Art("sniperEmpty"));

		var launcher = Weapon<MissileLauncher>(head, out shotPoint, out hit, out flash);
		launcher.shotPoint = shotPoint;
		launcher.shootFrom = Make("ShootFrom", launcher.gameObject, V(0, 0, 1));
		launcher.ammoAndClipsIndicator = ammoText;
		(launcher.maxClipsHeld, launcher.ammoPerClip, launcher.timeBetweenShots) = (5, 1, 2);
		// Both players' launchers share this one missile template.
		launcher.originalMissile = missileTemplate;
		launcher.playerWeaponManager = weaponManager;
		launcher.player = player;
		(launcher.missileLauncherCrossHairFull, launcher.missileLauncherCrossHairQuarter, launcher.missileLauncherCrossHairHalf, launcher.missileLauncherCrossHairThreeQuarter, launcher.missileLauncherCrossHairEmpty) =
			(Art("launcherFull"), Art("launcherQuarter"), Art("launcherHalf"), Art("launcherThreeQuarter"), Art("launcherEmpty"));

		var flameThrower = Weapon<FlameThrower>(head, out shotPoint, out hit, out flash);
		flameThrower.ammoAndClipsIndicator = ammoText;
		(flameThrower.maxClipsHeld, flameThrower.ammoPerClip) = (4, 50);
		// The flames sit on nozzles 0.4 ahead of the weapon, each 0.1 to one side.
		var nozzles = Make("Nozzles", flameThrower.gameObject, V(0, 0, 0.4f));
		flameThrower.leftFlameThrower = Flame(nozzles, -0.1f);
		flameThrower.rightFlameThrower = Flame(nozzles, 0.1f);

		weaponManager.weaponPickupText = pickupText;
		weaponManager.ammoAndClipsIndicator = ammoText;
		weaponManager.currentWeapon = pistol.gameObject;
		weaponManager.allWeapons = new[] { pistol.gameObject, tommyGun.gameObject, shotgun.gameObject, sniper.gameObject, launcher.gameObject, flameThrower.gameObject };
		weaponManager.mask = 1 << PickupsLayer;
		weaponManager.crosshair = crosshair;
		// Only the pistol, the starting currentWeapon, stays active; the other five are switched
		// off.
		foreach (var weapon in weaponManager.allWeapons) weapon.SetActive(weapon == pistol.gameObject);

		// The turret sits 2 ahead of the player on layer 8 and is shared by turrets[i] and the
		// weapon manager. It is switched off before its collider and controller are added.
		var turret = turrets[i] = weaponManager.turret = Make("Turret", player, V(0, 0, 2), layer: PlayersLayer);
		turret.SetActive(false);
		Box(turret, V(1.5f, 1.5f, 1.5f));
		var turretHead = Make("TurretHead", turret, Vector3.zero);
		Box(turretHead, V(0.8f, 0.8f, 0.8f));
		var barrel = Make("Barrel", turretHead, V(0, 0, 0.5f));
		barrel.transform.localEulerAngles = V(90, 0, 0);
		var turretController = turret.AddComponent<EnemyTurretController>();
		// 1 - i makes each player's turret target the other: player 0's aims at player 1, and
		// player 1's at player 0.
		turretController.target = players[1 - i];
		turretController.turretHead = turretHead;
		turretController.barrel = barrel;
		turretController.lineRenderer = barrel.AddComponent<LineRenderer>();
		turretController.turretParts = new[] { turretHead };
		(turretController.turnSpeed, turretController.damage, turretController.health) = (0.2f, 3, 100);
		(turretController.minTimeBetweenShots, turretController.maxTimeBetweenShots) = (1, 2);
		// (1 << 8) | 1 = 257 covers the players' layer plus layer 0, where Make puts the floor,
		// the tower pieces and every other object given no layer.
		turretController.mask = (1 << PlayersLayer) | 1;
	}

	/// <summary>
	/// Makes the weapon object under the head, named and tagged with the type's name, for example
	/// Pistol. It adds a sound source, a shot point 0.4 ahead, hit particles and a muzzle flash,
	/// then returns the component T.
	/// </summary>
	static T Weapon<T>(GameObject head, out GameObject shotPoint, out ParticleEmitter hit, out ParticleSystem flash) where T : MonoBehaviour, new()
	{
		var weapon = Make(typeof(T).Name, head, V(0.2f, -0.4f, 0.4f), typeof(T).Name);
		weapon.AddComponent<AudioSource>();
		shotPoint = Make("ShotPoint", weapon, V(0, 0, 0.4f));
		hit = Make("HitParticles", weapon, Vector3.zero).AddComponent<ParticleEmitter>();
		flash = Make("MuzzleFlash", weapon, V(0, 0, 0.4f)).AddComponent<ParticleSystem>();
		return weapon.AddComponent<T>();
	}

	/// <summary>
	/// Each frame, Physics.Step raycasts reach units, here 6, along a playing flame's forward and
	/// sends OnParticleCollision to the first collider's owner.
	/// </summary>
	static ParticleSystem Flame(GameObject nozzles, float x)
	{
		var flame = Make("Flame", nozzles, V(x, 0, 0)).AddComponent<ParticleSystem>();
		flame.collisionEnabled = true;
		flame.reach = 6;
		return flame;
	}

	GameObject Refill(string tag, Vector3 position)
	{
		// The tag equals the name, Ammo or Health.
		var refill = Make(tag, organiser, position, tag);
		Box(refill, V(1, 0.8f, 1));
		var component = refill.AddComponent<Refill>();
		component.spawnTime = 10;
		component.percentageFilled = 50;
		return refill;
	}

	GameObject Piece(string name, Vector3 position, Vector3 size, Material material)
	{
		var piece = Make(name, tower, position);
		Box(piece, size);
		piece.AddComponent<Renderer>().sharedMaterial = material;
		return piece;
	}

	/// <summary>
	/// Top-level objects start inactive and are listed for Build to switch on; they are Untagged
	/// unless a tag is given.
	/// </summary>
	GameObject Root(string name, Vector3 position, string tag = "Untagged")
	{
		var go = Make(name, null, position, tag);
		go.SetActive(false);
		roots.Add(go);
		return go;
	}

	/// <summary>
	/// With a null parent the object sits at the top, so its local position is its world position.
	/// Tag and layer default to Untagged and 0.
	/// </summary>
	static GameObject Make(string name, GameObject parent, Vector3 localPosition, string tag = "Untagged", int layer = 0)
	{
		var go = new GameObject(name) { tag = tag, layer = layer };
		go.transform.parent = parent?.transform;
		go.transform.localPosition = localPosition;
		return go;
	}

	static BoxCollider Box(GameObject go, Vector3 size)
	{
		var box = go.AddComponent<BoxCollider>();
		box.size = size;
		return box;
	}

	/// <summary>
	/// Each crosshair image is a named 1 by 1 texture.
	/// </summary>
	static Texture2D Art(string name) => new Texture2D(1, 1) { name = name };
	static Vector3 V(float x, float y, float z) => new Vector3(x, y, z);
}
