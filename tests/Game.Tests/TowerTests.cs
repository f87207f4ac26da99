/*
 * Tests the tower, its legs, the placed turret and explosions. Players are steered to exact spots
 * and aims, and then tags, parents, materials, health and kill counts are read. A head pitch of
 * 344 is -16 degrees and aims upward. Destroyed objects are checked by their Unity truth value,
 * which turns false, while their fields can still be read afterwards.
 */
using UnityEngine;
using Xunit;

public class TowerTests : ArenaTest
{
	/// <summary>Player 1 in front of the tower, looking up at its wall.</summary>
	void AimAtTheWall()
	{
		Equip("MissileLauncher");
		Place(P1, V(0, 1, 5));
		P1.GetComponent<MyCharacterController>().head.transform.localEulerAngles = V(344, 0, 0);
	}

	[Fact]
	public void TheLauncherLocksOnATowerPieceAndItsMissileHomesAndExplodes()
	{
		AimAtTheWall();
		var wall = arena.pieces[1];
		// Holding Fire2 for a frame locks onto the wall, which turns red.
		Run("1 Fire21");
		Assert.Equal(Color.red, wall.GetComponent<Renderer>().material.color);
		var launcher = Weapon<MissileLauncher>(P1);
		// P1 turns 15 degrees away, and P2 waits by the wall with 5 health. So the missile must
		// keep the locked target, and its blast can be credited to P1 as a kill.
		P1.transform.eulerAngles = V(0, 15, 0);
		Place(P2, V(0, 1, 14));
		P2.GetComponent<HealthManager>().currentHealth = 5;
		// The launcher holds one round, so firing leaves 0 in the clip and 2 clips.
		Assert.Contains("ammo 0 / 2", Run("1 Fire11"));
		var missile = launcher.missileToLaunch.GetComponent<Missile>();
		Assert.Same(wall, missile.target);
		Assert.Same(launcher.missileLauncherCrossHairEmpty, P1.GetComponent<WeaponManager>().crosshair.texture);
		// Within 50 frames the missile reaches the wall, is destroyed, and the tower is tagged
		// Destroyed.
		Run("50");
		Assert.False(missile);
		Assert.Equal("Destroyed", arena.tower.tag);
		Assert.Equal(1, P1.GetComponent<MatchStats>().kills);
	}

	[Fact]
	public void AimingAwayReleasesTheLockAndRestoresTheMaterial()
	{
		AimAtTheWall();
		var wall = arena.pieces[1];
		Run("1 Fire21");
		// Levelling the head takes the aim off the tower, so the next Fire2 drops the lock and
		// puts back the regular material.
		P1.GetComponent<MyCharacterController>().head.transform.localEulerAngles = V(0, 0, 0);
		Run("1 Fire21");
		Assert.Null(Weapon<MissileLauncher>(P1).target);
		Assert.Same(arena.tower.GetComponent<Destructible>().regularMaterial, wall.GetComponent<Renderer>().sharedMaterial);
		// From x 2.1 at z 10 the aim falls on the second leg.
		Place(P1, V(2.1f, 1, 10));
		Run("1 Fire21");
		Assert.Same(arena.legs[1], Weapon<MissileLauncher>(P1).target);
		Place(P2, V(2.1f, 1, 12));
		// P2 shoots the locked leg off, and the following Fire2 must clear the lock without
		// writing errors.
		Run("1 Fire12");
		Assert.Equal("", Errors("1 Fire21"));
		Assert.Null(Weapon<MissileLauncher>(P1).target);
	}

	[Fact]
	public void ThePlacedTurretTurnsToTheOtherPlayerAndItsBeamKillsForItsOwner()
	{
		Run("1");
		Place(P1, V(0, 1, 0));
		Place(P2, V(8, 1, 8));
		Run("1 PlaceTurret1");
		Run("1");
		var turret = arena.turrets[0];
		Assert.Null(turret.transform.parent);
		// Within 150 frames the beam kills P2, and the kill goes to P1, the turret's owner.
		Run("150");
		Assert.False(P2.activeSelf);
		Assert.Equal(1, P1.GetComponent<MatchStats>().kills);
		var toTarget = (P2.transform.position - turret.transform.position).normalized;
		// A dot product above 0.99 means the head points within about 8 degrees of P2.
		Assert.True(Vector3.Dot(turret.GetComponent<EnemyTurretController>().turretHead.transform.forward, toTarget) > 0.99f);
		Run("60");
		Assert.False(turret.GetComponent<EnemyTurretController>().lineRenderer.enabled);
	}

	[Fact]
	public void ShotsFlamesAndExplosionsBreakTheTurretApart()
	{
		Equip("FlameThrower");
		Place(P1, V(0, 1, 0));
		Run("1 PlaceTurret1");
		Run("1");
		var turret = arena.turrets[0].GetComponent<EnemyTurretController>();
		Place(P1, V(5, 1, -3));
		Place(P2, V(0, 1, -3));
		// P2 looks 10 degrees down toward the turret while P1 stands aside at x 5; one pistol shot
		// takes 10 health.
		P2.GetComponent<MyCharacterController>().head.transform.localEulerAngles = V(10, 0, 0);
		Run("1 Fire12");
		Assert.Equal(90, turret.health, 0.01f);
		Place(P2, V(-5, 1, -3));
		Place(P1, V(0, 1, -3));
		P1.GetComponent<MyCharacterController>().head.transform.localEulerAngles = V(10, 0, 0);
		// The players swap so P1's flames reach the turret: 10 frames cost it 2.7 health, 0.27 a
		// frame.
		Run("10 Fire11");
		Assert.Equal(87.3f, turret.health, 0.01f);
		// An explosion at z 6 destroys the turret within a frame; its head loses its parent and
		// then drops.
		Object.Instantiate(arena.explosionTemplate, V(0, 1, 6), Quaternion.identity);
		Run("1");
		Assert.False(turret);
		Assert.Null(turret.turretHead.transform.parent);
		var y = turret.turretHead.transform.position.y;
		Run("5");
		Assert.True(turret.turretHead.transform.position.y < y);
		// Aiming at the loose head and running a frame must write nothing to standard error.
		P1.GetComponent<MyCharacterController>().head.transform.LookAt(turret.turretHead.transform);
		Assert.Equal("", Errors("1"));
	}

	[Fact]
	public void AShotLegBreaksOffAndFalls()
	{
		Run("1");
		var leg = arena.legs[1];
		Place(P1, V(2.1f, 1, 10));
		// From x 2.1 at z 10, P1's shot hits the second leg. The leg loses its parent and its
		// DetachLegs component, then falls.
		Run("1 Fire11");
		Assert.Null(leg.transform.parent);
		Assert.Null(leg.GetComponent<DetachLegs>());
		var y = leg.transform.position.y;
		Run("10");
		Assert.True(leg.transform.position.y < y);
	}

	[Fact]
	public void AnExplosionDamagesByDistanceBreaksTheTowerAndPushesBodies()
	{
		Run("1");
		Place(P1, V(0, 1, 10));
		Place(P2, V(0, 1, 7));
		// The blast is 1.5 units from P1 and 4.5 from P2, so P1 loses more health. Its owner and
		// damage are set before the frame in which it acts.
		var explosion = (GameObject)Object.Instantiate(arena.explosionTemplate, V(0, 1, 11.5f), Quaternion.identity);
		explosion.GetComponent<Explosions>().player = P1;
		explosion.GetComponent<Explosions>().explosionDamage = 20;
		Run("1");
		Assert.True(Health(P1) < Health(P2) && Health(P2) < 100);
		Assert.Equal("Destroyed", arena.tower.tag);
		Assert.False(arena.ladder);
		var platform = arena.pieces[0];
		// The platform stops being kinematic, is pushed toward positive z and falls.
		Assert.False(platform.GetComponent<Rigidbody>().isKinematic);
		var y = platform.transform.position.y;
		Run("1");
		Assert.True(platform.GetComponent<Rigidbody>().velocity.z > 0);
		Run("20");
		Assert.True(platform.transform.position.y < y);
		Run("150");
		// The explosion object is gone after 150 more frames.
		Assert.False(explosion);
	}
}
