/*
 * Tests each weapon through held Fire, Reload and Action inputs, mostly with P2 straight ahead of
 * P1 and facing it. The returned text shows ammo as rounds in the clip over clips held. The
 * crosshair texture and the camera's field of view show cooldown and zoom. Equip gives P1 a weapon
 * from its pickup first, and Weapon finds a weapon's component by its tag.
 */
using UnityEngine;
using Xunit;

public class WeaponTests : ArenaTest
{
	/// <summary>Player 1 at the origin facing player 2, five units ahead.</summary>
	void FaceOff(float distance = 5)
	{
		Place(P1, V(0, 1, 0));
		// Yaw 180 turns P2 back toward P1.
		Place(P2, V(0, 1, distance), 180);
	}

	[Fact]
	public void ThePistolFiresOneShotAPressWithRecoilAndReloads()
	{
		Run("1");
		FaceOff();
		// Ten frames holding Fire1 fire only one shot: 10 damage and one round spent.
		var hud = Run("10 Fire11");
		Assert.Equal(90, Health(P2));
		Assert.Contains("P1 health 100 | ammo 9 / 3", hud);
		// 359.98 is a pitch of -0.02 degrees, the upward kick of the shot.
		Assert.Equal(359.98f, P1.GetComponent<MyCharacterController>().head.transform.localEulerAngles.x, 0.001f);
		// Reload refills the clip to 10 and uses one of the 3 clips.
		Assert.Contains("ammo 10 / 2", Run("1 Reload1"));
	}

	[Fact]
	public void ThePistolDoublesDamageOnTheHeadAndAnEmptyClipDoesNotFire()
	{
		Run("1");
		Place(P1, V(0, 1, 0));
		// Shifting P2 by 0.2 and raising P1's head 5 degrees puts the shot on the head, for 20
		// damage instead of 10.
		Place(P2, V(0.2f, 1, 5), 180);
		P1.GetComponent<MyCharacterController>().head.transform.localEulerAngles = V(355, 0, 0);
		Run("1 Fire11");
		Assert.Equal(80, Health(P2));
		var pistol = Weapon<Pistol>(P1);
		pistol.ammoInCurrentClip = 0;
		pistol.clipsHeld = 0;
		// A frame without Fire releases the button, so the next press is a new one.
		Run("1");
		Run("1 Fire11");
		Assert.Equal(80, Health(P2));
		// With no clips left, Reload changes nothing.
		Assert.Contains("ammo 0 / 0", Run("1 Reload1"));
	}

	[Fact]
	public void TheTommyGunFiresAtItsRateWhileHeld()
	{
		Equip("TommyGun");
		FaceOff();
		// From 30 rounds, 50 frames of fire spend 10, one every 5 frames, and the 50 damage means
		// 5 a round.
		Assert.Contains("ammo 20 / 2", Run("50 Fire11"));
		Assert.Equal(50, Health(P2));
	}

	[Fact]
	public void TheShotgunFiresAVolleyForOneRoundAndShowsItsCooldown()
	{
		Equip("Shotgun");
		FaceOff(3);
		var shotgun = Weapon<Shotgun>(P1);
		var crosshair = P1.GetComponent<WeaponManager>().crosshair;
		// One press spends one round, yet takes more than 10 health.
		Assert.Contains("ammo 5 / 2", Run("1 Fire11"));
		Assert.True(Health(P2) < 90);
		Assert.Same(shotgun.shotgunCrossHairEmpty, crosshair.texture);
		// The crosshair fills as the cooldown runs: a quarter after 20 frames, half after 35,
		// three quarters after 45, full after 55.
		Run("20");
		Assert.Same(shotgun.shotgunCrossHairQuarter, crosshair.texture);
		Run("15");
		Assert.Same(shotgun.shotgunCrossHairHalf, crosshair.texture);
		Run("10");
		Assert.Same(shotgun.shotgunCrossHairThreeQuarter, crosshair.texture);
		Run("10");
		Assert.Same(shotgun.shotgunCrossHairFull, crosshair.texture);
	}

	[Fact]
	public void TheSniperZoomsSlowsTheLookAndShowsItsCooldown()
	{
		Equip("Sniper");
		var sniper = Weapon<Sniper>(P1);
		var crosshair = P1.GetComponent<WeaponManager>().crosshair;
		var yaw = P1.transform.eulerAngles.y;
		Run("1 Fire21");
		// Zoomed in, ten frames of look turn P1 by 1.5 degrees, a twentieth of the 30 seen
		// unzoomed.
		Run("10 Fire21 HorizontalLook1");
		Assert.Equal(5, sniper.playerCamera.fieldOfView);
		Assert.Equal(216, crosshair.pixelInset.width);
		Assert.Equal(yaw + 1.5f, P1.transform.eulerAngles.y, 0.01f);
		// A zoomed shot empties the crosshair, and it is full again within 80 frames.
		Run("1 Fire21 Fire11");
		Assert.Same(sniper.sniperCrossHairEmpty, crosshair.texture);
		Run("80 Fire21");
		Assert.Same(sniper.sniperCrossHairFull, crosshair.texture);
		// Releasing Fire2 restores the field of view of 85 and removes the crosshair.
		Run("1");
		Assert.Equal(85, sniper.playerCamera.fieldOfView);
		Assert.Null(crosshair.texture);
	}

	[Fact]
	public void TheFlamethrowerDrainsAmmoAndSetsThePlayerAheadOnFire()
	{
		Equip("FlameThrower");
		FaceOff(3);
		var flames = Weapon<FlameThrower>(P1);
		// 50 frames of fire spend 5 rounds and set P2, 3 units ahead, on fire.
		Assert.Contains("ammo 45 / 2", Run("50 Fire11"));
		Assert.True(flames.leftFlameThrower.isPlaying);
		var burning = P2.GetComponent<HealthManager>();
		Assert.True(burning.onFire);
		var health = Health(P2);
		// After firing stops the flames die away, but the burn keeps lowering P2's health; within
		// 100 more frames the fire is out.
		Run("50");
		Assert.False(flames.leftFlameThrower.isPlaying);
		Assert.True(Health(P2) < health);
		Run("100");
		Assert.False(burning.onFire);
		burning.currentHealth = 1;
		// At 1 health P2 dies under the flames, and the kill goes to P1.
		Run("20 Fire11");
		Assert.False(P2.activeSelf);
		Assert.Equal(1, P1.GetComponent<MatchStats>().kills);
		flames.ammoInCurrentClip = 1;
		// The last round is spent and the clip stays at 0 though 2 clips are held, so no reload
		// happens by itself.
		Assert.Contains("ammo 0 / 2", Run("30 Fire11"));
	}

	[Fact]
	public void AKillScoresAndTheDeadPlayerRespawnsWithFullHealthAndThePistol()
	{
		Equip("TommyGun");
		P2.GetComponent<WeaponManager>().currentWeapon = Weapon<Pistol>(P2).gameObject;
		FaceOff();
		// 5 health is exactly one Tommy gun round.
		P2.GetComponent<HealthManager>().currentHealth = 5;
		Run("1 Fire11");
		// The score shows on the frame after the kill.
		Assert.Contains("Score: 1", Run("1"));
		Assert.False(P2.activeSelf);
		Run("150");
		Assert.True(P2.activeSelf);
		Assert.Equal(100, Health(P2));
		Assert.Equal("Pistol", P2.GetComponent<WeaponManager>().currentWeapon.tag);
		Assert.Contains(arena.spawnPoints, s => Vector3.Distance(s.transform.position, P2.transform.position) < 1.1f);
	}

	[Fact]
	public void HoldingActionAtAPickupSwapsTheWeaponAndThePickupRespawns()
	{
		Run("1");
		var pickup = arena.weaponPickups[0];
		Place(P1, pickup.transform.position + V(0, 0.5f, -2));
		// Standing 2 units before the first pickup shows its prompt in the text.
		Assert.Contains("Hold X to TommyGun", Run("1"));
		// Ten frames of Action are not enough. Twenty more complete the swap to the Tommy gun's 30
		// rounds and 2 clips, and hide both the pickup and the pistol.
		Run("10 Action1");
		Assert.Equal("Pistol", P1.GetComponent<WeaponManager>().currentWeapon.tag);
		Assert.Contains("ammo 30 / 2", Run("20 Action1"));
		Assert.False(pickup.gameObject.activeSelf);
		Assert.False(Weapon<Pistol>(P1).gameObject.activeSelf);
		Run("510");
		Assert.True(pickup.gameObject.activeSelf);
	}

	[Fact]
	public void TheAmmoCrateAddsClipsUpToTheMaximumAndRespawns()
	{
		Run("1");
		// Yaw 270 faces negative x, so walking forward from 1.5 units on the positive side reaches
		// the crate, which raises 3 clips to 7.
		Place(P1, arena.ammo.transform.position + V(1.5f, 0.6f, 0), 270);
		Assert.Contains("ammo 10 / 7", Run("20 Vertical1"));
		Assert.False(arena.ammo.activeSelf);
		// P1 steps away so the crate is not taken again as soon as it respawns.
		Place(P1, V(0, 1, 0));
		Run("510");
		Assert.True(arena.ammo.activeSelf);
		Weapon<Pistol>(P1).clipsHeld = 8;
		Place(P1, arena.ammo.transform.position + V(1.5f, 0.6f, 0), 270);
		// At 8 clips the crate adds none and stays in place.
		Assert.Contains("ammo 10 / 8", Run("20 Vertical1"));
		Assert.True(arena.ammo.activeSelf);
	}
}
