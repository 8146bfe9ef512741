/*
 * Drives a RandomMove creature built by Example.Setup through frames of 0.1 s, moving the truck
 * and playing its clips to check walking, fleeing, damage and death. Each fact begins with Start,
 * which rebuilds the scene, finds the truck and runs one frame, and then reads the creature's
 * position, NavMeshAgent speed and Animation between frames. Heading works out the spawn point
 * being approached from the direction of one frame's movement, AssertHalted checks a second
 * without movement, and Kill repeats close jump attacks until isDied is set.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// One class: the stand-in's scene is static state, so these run one after another.
public class RandomMoveTests {
	RandomMove move;
	GameObject truck;

	Vector3 Position => move.transform.position;
	NavMeshAgent Nav => move.GetComponent<NavMeshAgent>();

	void Start(string mode, int health) {
		move = Example.Setup(mode, health);
		truck = GameObject.FindGameObjectWithTag("Truck");
		// This first frame calls the creature's Start, if it has one, before its first Update.
		PlayerLoop.Frame(0.1f);
	}

	bool Plays(string clip) => move.gameObject.animation.IsPlaying(clip);

	// Runs a frame and gives the spawn point the creature moved toward in it, or null.
	Transform Heading() {
		var from = Position;
		PlayerLoop.Frame(0.1f);
		var moved = Position - from;
		// A point counts when its direction from the old position lies within 1 degree of the step
		// taken; a zero step gives null first, since Angle returns 0 for a zero vector and would
		// match the first point.
		return Vector3.Distance(Position, from) == 0 ? null : move.points.FirstOrDefault(p => Vector3.Angle(moved, p.position - from) < 1);
	}

	void AssertHalted() {
		var from = Position;
		Example.Wait(1);
		Assert.Equal(from, Position);
	}

	// Jump attacks from just beside the creature, on its side toward the origin, until it dies.
	void Kill() {
		truck.animation.Play("jumpAttack");
		for (int i = 0; i < 100 && !move.isDied; i++) {
			// Set again every frame because a dynamic creature keeps moving; the loop gives up
			// after 100 frames, 10 s.
			truck.transform.position = Position - new Vector3(2, 0, 2);
			PlayerLoop.Frame(0.1f);
		}
		AssertDead();
	}

	void AssertDead() {
		Assert.True(move.isDied);
		Assert.True(Plays("death"));
		Assert.False(move.GetComponent<BoxCollider>().enabled);
	}

	[Fact]
	public void SpawnFillsPointsAndADynamicCreatureHeadsForOne() {
		Start("dynamic", 1);
		Assert.Equal(Enumerable.Range(0, 50).Select(move.Spawnpoints.transform.GetChild), move.points);
		Assert.NotNull(Heading());
	}

	[Fact]
	public void StaticCreatureTakesQueuedHitsDiesAndLeaves() {
		Start("static", 2);
		// With health 2, the fact expects the creature alive at 2.6 s and dead by 4.6 s, then
		// still in the scene at 9.3 s and gone by 9.5 s.
		truck.transform.position = new Vector3(25, 0, 22);
		truck.animation.Play("jumpAttack");
		Example.Wait(2.5f);
		Assert.False(move.isDied);
		Example.Wait(2);
		AssertDead();
		Example.Wait(4.7f);
		Assert.True(move.gameObject);
		Example.Wait(0.2f);
		Assert.False(move.gameObject);
	}

	[Fact]
	public void StaticRunnerFleesOnlyWhileTheTruckIsNear() {
		Start("static-running", 2);
		Assert.True(Plays("idle"));
		AssertHalted();
		// Subtracting (0, 0, -20) puts the truck 20 units along +z from the creature.
		truck.transform.position = Position - new Vector3(0, 0, -20);
		Assert.NotNull(Heading());
		Assert.True(Plays("run"));
		Assert.Equal(move.runspeed, Nav.speed);
		truck.transform.position = new Vector3(225, 0, 25);
		PlayerLoop.Frame(0.1f);
		Assert.True(Plays("idle"));
		AssertHalted();
		Kill();
		Assert.Equal(WrapMode.ClampForever, move.gameObject.animation["death"].wrapMode);
		AssertHalted();
	}

	[Fact]
	public void DynamicCreatureWalksFromPointToPoint() {
		Start("dynamic", 2);
		Assert.True(Plays("walk"));
		var first = Heading();
		for (int i = 0; i < 1000 && Vector3.Distance(Position, first.position) > 3; i++) PlayerLoop.Frame(0.1f);
		var next = first;
		for (int i = 0; i < 50 && next == first; i++) next = Heading();
		Assert.NotNull(next);
		Assert.NotEqual(first, next);
		Kill();
		AssertHalted();
	}

	[Fact]
	public void DynamicRunnerRunsWhileTheTruckIsNearThenWalks() {
		Start("dynamic-running", 2);
		Assert.True(Plays("walk"));
		Assert.Equal(move.normalspeed, Nav.speed);
		truck.transform.position = Position - new Vector3(0, 0, -20);
		PlayerLoop.Frame(0.1f);
		Assert.True(Plays("run"));
		Assert.Equal(move.runspeed, Nav.speed);
		truck.transform.position = new Vector3(225, 0, 25);
		Assert.NotNull(Heading());
		Assert.True(Plays("walk"));
		Assert.Equal(move.normalspeed, Nav.speed);
		Kill();
		AssertHalted();
	}

	[Fact]
	public void NoDamageOutOfReachBehindOrWithoutAJumpAttack() {
		Start("static", 0);
		// From the creature at (25, 0, 25): z 31 is 6 units off, z 28 is 3 units off on the +z
		// side, and z 22 is 3 units off on the -z side but with drive playing; the truck then
		// stays at z 22 with jumpAttack.
		foreach (var (x, z, clip) in new[] { (25, 31, "jumpAttack"), (25, 28, "jumpAttack"), (25, 22, "drive") }) {
			truck.transform.position = new Vector3(x, 0, z);
			truck.animation.Play(clip);
			PlayerLoop.Frame(0.1f);
			Assert.False(move.isDied);
		}
		truck.animation.Play("jumpAttack");
		PlayerLoop.Frame(0.1f);
		Assert.True(move.isDied);
	}
}
