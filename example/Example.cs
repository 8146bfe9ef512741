// Does the host's part for RandomMove on the stand-in engine: the scene, the frames, the player's truck.
using System;
using System.Linq;
using UnityEngine;

public static class Example {

	/// <summary>
	/// The accepted first arguments; Setup reads each as a prefix, static or dynamic, plus an
	/// optional -running suffix, so static-running sets IsStatic and isrunning.
	/// </summary>
	static readonly string[] modes = { "static", "static-running", "dynamic", "dynamic-running" };

	// The scene as a Unity scene would hold it; the tests build theirs here too.
	public static RandomMove Setup(string mode, int health) {
		// Empties the shared scene, the pending Invokes and the clock, so a second Setup in one
		// process starts from nothing and the Truck lookup finds this truck, not an older one.
		PlayerLoop.Clear();

		var spawnpoints = new GameObject();
		for (int i = 0; i < 50; i++) {
			var point = new GameObject();
			// Ten columns by five rows, 10 units apart: i % 10 picks x and i / 10 picks z, so
			// point 0 sits at (10, 0, 10) and point 49 at (100, 0, 50).
			point.transform.position = new Vector3(10 + i % 10 * 10, 0, 10 + i / 10 * 10);
			point.transform.parent = spawnpoints.transform;
		}

		var truck = new GameObject { tag = "Truck" };
		truck.AddComponent<Animation>();
		// 200 units along x from the creature at (25, 0, 25); the tests move it back here to take
		// it out of reach.
		truck.transform.position = new Vector3(225, 0, 25);

		var creature = new GameObject();
		creature.transform.position = new Vector3(25, 0, 25);
		creature.AddComponent<NavMeshAgent>();
		creature.AddComponent<Animation>();
		creature.AddComponent<BoxCollider>();
		var move = creature.AddComponent<RandomMove>();
		// Fifty empty slots; the first fact expects them to equal the children of Spawnpoints once
		// a frame has run.
		move.points = new Transform[50];
		move.Spawnpoints = spawnpoints;
		move.anim_idle = "idle";
		move.anim_walk = "walk";
		move.anim_run = "run";
		move.anim_death = "death";
		move.anim_attack = "attack";
		move.StoppingDistance = 5;
		move.IsStatic = mode.StartsWith("static");
		move.IsDynamic = mode.StartsWith("dynamic");
		move.isrunning = mode.EndsWith("-running");
		move.health = health;
		return move;
	}

	// Runs the scene that long, in frames of 0.1 s.
	public static void Wait(float seconds) {
		// Math.Round turns seconds into a whole frame count, e.g. 4.7 s gives 47 frames.
		for (int i = 0; i < Math.Round(seconds * 10); i++) PlayerLoop.Frame(0.1f);
	}

	static int Main(string[] args) {
		if (args.Length != 2 || !modes.Contains(args[0]) || !int.TryParse(args[1], out int health)) {
			Console.Error.WriteLine("usage: dotnet run --project example -- " + string.Join("|", modes) + " HEALTH");
			return 1;
		}
		var move = Setup(args[0], health);
		var truck = GameObject.FindGameObjectWithTag("Truck");
		string[] clips = { move.anim_idle, move.anim_walk, move.anim_run, move.anim_death };

		string line;
		while ((line = Console.ReadLine()) != null) {
			var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			switch (words.FirstOrDefault()) {
				case "truck": truck.transform.position = new Vector3(float.Parse(words[1]), 0, float.Parse(words[2])); break;
				case "attack": truck.animation.Play("jumpAttack"); break;
				case "drive": truck.animation.Play("drive"); break;
				case "wait": Wait(float.Parse(words[1])); break;
				// Blank lines and unknown words land here too; continue skips the status line.
				default: Console.WriteLine("commands: truck X Z, attack, drive, wait SECONDS"); continue;
			}
			Console.WriteLine($"time {PlayerLoop.time:F1} position {move.transform.position} clip {clips.FirstOrDefault(move.gameObject.animation.IsPlaying) ?? "none"}"
				+ $" speed {move.GetComponent<NavMeshAgent>().speed} tag {move.gameObject.tag} collider {move.GetComponent<BoxCollider>().enabled} in scene {(bool)move.gameObject}");
		}
		return 0;
	}
}
