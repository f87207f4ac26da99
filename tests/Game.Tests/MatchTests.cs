/*
 * Checks the match rules through the same text lines the program reads. Each line gives a frame
 * count and the controls held, and a control's trailing digit picks the player. Each line returns
 * both players' heads-up text, with P1's line first. Most tests call Run("1") to start the match.
 * They then move players with Place, or set fields directly, to reach a case such as low health or
 * an empty sprint meter.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MatchTests : ArenaTest
{
	[Fact]
	public void MatchStartSpawnsBothPlayersWithFullHealthAndThePistol()
	{
		// A value that is not a number gets the usage text back and runs no frame, since the clock
		// still reads 0 afterwards.
		Assert.Equal("expected: <frames> control[=value] ...", Run("1 Fire11=x"));
		Assert.Equal(0, Time.time);
		var hud = Run("1");
		foreach (var player in arena.players)
		{
			Assert.Contains(arena.spawnPoints, s => Vector3.Distance(s.transform.position, player.transform.position) < 1.1f);
			Assert.Equal(100, Health(player));
			Assert.Equal("Pistol", player.GetComponent<WeaponManager>().currentWeapon.tag);
		}
		// Carriage returns are stripped so the comparison holds whatever line ending the text
		// uses.
		Assert.Equal("P1 health 100 | ammo 10 / 3 | Score: 0\nP2 health 100 | ammo 10 / 3 | Score: 0", hud.Replace("\r", ""));
	}

	[Fact]
	public void PlayersWalkStrafeTurnLookSprintAndJump()
	{
		Run("1");
		Place(P1, V(0, 1, 0));
		// Forward and strafe each cover 2.5 units in the same 25 frames, so the diagonal is not
		// shortened to unit length.
		Run("25 Vertical1 Horizontal1=-1");
		Assert.Equal(2.5f, P1.transform.position.z, 0.2f);
		Assert.Equal(-2.5f, P1.transform.position.x, 0.2f);
		Run("10 HorizontalLook1");
		// Ten frames of look turn the yaw by 30 degrees, 3 a frame.
		Assert.Equal(30, P1.transform.eulerAngles.y, 0.1f);
		var head = P1.GetComponent<MyCharacterController>().head.transform;
		Run("50 VerticalLook1");
		// 270.01 is the Euler form of -89.99, where the pitch stops; 100 frames of the reverse
		// input then leave it at 74.99 on the other side.
		Assert.Equal(270.01f, head.localEulerAngles.x, 0.1f);
		Run("100 VerticalLook1=-1");
		Assert.Equal(74.99f, head.localEulerAngles.x, 0.1f);

		var controller = P1.GetComponent<MyCharacterController>();
		// One frame with Sprint doubles the speed from 5 to 10; after 160 frames of walking
		// without it the speed is back at 5.
		Run("1 Vertical1 Sprint1");
		Assert.Equal(10, controller.currentSpeed);
		Run("160 Vertical1");
		Assert.Equal(5, controller.currentSpeed);

		// Place also zeroes the velocity, so the jump starts from rest at height 1.
		Place(P1, V(0, 1, 0));
		Run("1 Jump1");
		Run("10");
		Assert.True(P1.transform.position.y > 1.8f);
		Run("60");
		Assert.Equal(1, P1.transform.position.y, 0.05f);
		// A second jump right after landing still lifts the player within one frame.
		Run("1 Jump1");
		Run("1");
		Assert.True(P1.transform.position.y > 1.05f);
	}

	[Fact]
	public void SprintIsRefusedBelowAThirdOfTheMeterAndEndsWhenStanding()
	{
		Run("1");
		var controller = P1.GetComponent<MyCharacterController>();
		// 0.9 lies below 1, a third of the 3 set further down, so this press is refused.
		controller.currentSprintTime = 0.9f;
		Run("1 Vertical1 Sprint1");
		Assert.Equal(5, controller.currentSpeed);
		controller.currentSprintTime = 3;
		// This frame without Sprint puts a release between the refused press and the next one.
		Run("1 Vertical1");
		Run("1 Vertical1 Sprint1");
		Assert.Equal(10, controller.currentSpeed);
		// With no movement input the sprint ends at once.
		Run("1");
		Assert.Equal(5, controller.currentSpeed);
	}

	[Fact]
	public void TheLadderTurnsForwardIntoClimbingWithoutGravity()
	{
		Run("1");
		Place(P1, V(0, 1, 10));
		var controller = P1.GetComponent<MyCharacterController>();
		Run("30 Vertical1");
		Assert.True(controller.climbing);
		Assert.False(P1.GetComponent<Rigidbody>().useGravity);
		var y = P1.transform.position.y;
		Run("10 Vertical1");
		// Ten frames of climbing raise the player by one unit.
		Assert.Equal(y + 1, P1.transform.position.y, 0.1f);
		Run("60 Vertical1");
		Assert.False(controller.climbing);
		Assert.True(P1.GetComponent<Rigidbody>().useGravity);
		Run("60");
		// After leaving the top, the player settles at height 4.5 under gravity.
		Assert.Equal(4.5f, P1.transform.position.y, 0.1f);
	}

	[Fact]
	public void FallingOutIsASuicideAndThePlayerRespawns()
	{
		Run("1");
		// At a height of -25 the player is disabled in the next frame.
		Place(P1, V(0, -25, 0));
		Run("1");
		Assert.False(P1.activeSelf);
		// The suicide costs a point. After 160 frames the player is back with full health and the
		// pistol's starting ammo.
		Assert.Contains("P1 health 100 | ammo 10 / 3 | Score: -1", Run("160"));
		Assert.True(P1.activeSelf);
		Assert.Contains(arena.spawnPoints, s => Vector3.Distance(s.transform.position, P1.transform.position) < 1.1f);
	}

	[Fact]
	public void TheHealthPackHealsUpToFullAndRespawns()
	{
		Run("1");
		P1.GetComponent<HealthManager>().currentHealth = 60;
		// Yaw 90 faces positive x, so walking forward from 1.5 units on the negative side runs
		// into the pack.
		Place(P1, arena.health.transform.position + V(-1.5f, 0.6f, 0), 90);
		Assert.Contains("P1 health 100", Run("20 Vertical1"));
		Assert.False(arena.health.activeSelf);
		Run("510");
		Assert.True(arena.health.activeSelf);
	}

	[Fact]
	public void TheHealthPackStaysAtFullHealth()
	{
		Run("1");
		Place(P1, arena.health.transform.position + V(-1.5f, 0.6f, 0), 90);
		Run("20 Vertical1");
		// At full health the pack is not used up.
		Assert.True(arena.health.activeSelf);
		Assert.Equal(100, Health(P1));
	}

	[Fact]
	public void LookingAtAPlayerShowsItsHealth()
	{
		Run("1");
		Place(P1, V(0, 1, 0));
		Place(P2, V(0, 1, 5));
		P2.GetComponent<HealthManager>().currentHealth = 42;
		// P2 stands 5 units ahead of P1, who faces positive z at yaw 0, so P1's line names the
		// target's health.
		Assert.EndsWith("| target 42", Run("1").Split('\n')[0].Trim());
		Place(P1, V(0, 1, 0), 180);
		Assert.DoesNotContain("target", Run("1").Split('\n')[0]);
	}

	[Fact]
	public void ScoreIsKillsLessSuicides()
	{
		Run("1");
		// 150 damage credited to P1 kills P2 and gives P1 a point.
		P2.GetComponent<HealthManager>().ApplyDamage(150, P1);
		Assert.Contains("P1 health 100 | ammo 10 / 3 | Score: 1", Run("1"));
		P1.GetComponent<HealthManager>().ApplyDamage(150, P1);
		// Damage P1 deals to itself counts as a suicide, so the score becomes 1 - 1 = 0.
		Run("200");
		Assert.Contains("Score: 0", Run("1").Split('\n')[0]);
	}

	[Fact]
	public void TheMirrorFacesTheMirroredDirectionOfPlayerOnesCamera()
	{
		foreach (var line in new[] { "1", "40 Horizontal1 Vertical1" })
		{
			Run(line);
			// Checked at the start and again after P1 walks diagonally: the mirror faces the
			// direction to the camera with x and y negated and z kept.
			var toCamera = (P1.GetComponent<MatchStats>().playerCamera.transform.position - arena.mirror.transform.position).normalized;
			var forward = arena.mirror.transform.forward;
			Assert.Equal(-toCamera.x, forward.x, 0.01f);
			Assert.Equal(-toCamera.y, forward.y, 0.01f);
			Assert.Equal(toCamera.z, forward.z, 0.01f);
		}
	}

	[Fact]
	public void TheOrganisingParentLetsItsChildrenStandAlone()
	{
		Run("1");
		// Once the match starts, the organiser has no children left and no pickup has a parent.
		Assert.Empty(arena.organiser.transform.Cast<Transform>());
		Assert.All(arena.weaponPickups, p => Assert.Null(p.transform.parent));
	}
}
