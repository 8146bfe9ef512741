// A stand-in for the Unity engine, not Unity: only the UnityEngine members that RandomMove and the
// example call, doing their work plainly. PlayerLoop is Unity's own part: it runs the frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Numerics = System.Numerics;

namespace UnityEngine {

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		internal Numerics.Vector3 N => new(x, y, z);
		internal static Vector3 V(Numerics.Vector3 v) => new(v.X, v.Y, v.Z);

		public static Vector3 operator -(Vector3 a, Vector3 b) => V(a.N - b.N);

		public static float Distance(Vector3 a, Vector3 b) => Numerics.Vector3.Distance(a.N, b.N);

		public static float Angle(Vector3 from, Vector3 to) {
			float lengths = from.N.Length() * to.N.Length();
			return lengths == 0 ? 0 : MathF.Acos(Math.Clamp(Numerics.Vector3.Dot(from.N, to.N) / lengths, -1, 1)) * 180 / MathF.PI;
		}

		public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
	}

	public static class Random {
		static readonly System.Random random = new();

		public static int Range(int min, int max) => random.Next(min, max);
	}

	public class Object {
		/// <summary>
		/// Removes the object at once, where Unity waits for the end of the frame; a Component
		/// argument throws on this cast, while Unity would destroy just that component.
		/// </summary>
		public static void Destroy(Object obj) => GameObject.scene.Remove((GameObject)obj);
	}

	public class GameObject : Object {
		internal static readonly List<GameObject> scene = new();
		internal readonly List<Component> components = new();

		public string tag = "Untagged";
		public readonly Transform transform;

		public GameObject() {
			transform = AddComponent<Transform>();
			scene.Add(this);
		}

		public Animation animation => GetComponent<Animation>();

		public T AddComponent<T>() where T : Component, new() {
			var component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public static GameObject FindGameObjectWithTag(string tag) => scene.Find(g => g.tag == tag);

		// Unity's test for a live object: false once it has left the scene.
		public static implicit operator bool(GameObject g) => scene.Contains(g);
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Transform : Component {
		readonly List<Transform> children = new();

		public Vector3 position, forward = new(0, 0, 1);

		public Transform parent { set => value.children.Add(this); }

		public int childCount => children.Count;

		public Transform GetChild(int index) => children[index];
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class Collider : Behaviour {}
	public class BoxCollider : Collider {}

	public class Collision {
		public Collider collider;
	}

	public struct Ray {}
	public struct RaycastHit {}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		public static void print(object message) => Console.WriteLine(message);

		public void Invoke(string methodName, float time) => PlayerLoop.invokes.Add((PlayerLoop.time + time, this, methodName));

		public bool IsInvoking(string methodName) => PlayerLoop.invokes.Exists(i => i.behaviour == this && i.method == methodName);
	}

	// Moves its transform straight toward its destination at speed: no mesh, no path finding.
	public class NavMeshAgent : Behaviour {
		Vector3? destination;

		public float speed = 3.5f;

		public void SetDestination(Vector3 target) => destination = target;

		public void Stop() => destination = null;

		internal void Move(float seconds) {
			if (destination is not Vector3 to) return;
			var way = to.N - transform.position.N;
			float step = speed * seconds;
			transform.position = way.Length() <= step ? to : Vector3.V(transform.position.N + Numerics.Vector3.Normalize(way) * step);
		}
	}

	public enum WrapMode { Default, ClampForever }

	public class AnimationState {
		public WrapMode wrapMode;
	}

	public class Animation : Behaviour {
		readonly Dictionary<string, AnimationState> states = new();
		string playing;

		/// <summary>
		/// Any name plays here, even one with no clip, which Unity's Play refuses and reports by
		/// returning false.
		/// </summary>
		public void Play(string animation) => playing = animation;

		public bool IsPlaying(string name) => playing == name;

		/// <summary>
		/// A name with no clip gets a fresh state here, where Unity gives null.
		/// </summary>
		public AnimationState this[string name] => states.TryGetValue(name, out var state) ? state : states[name] = new AnimationState();
	}

	public static class PlayerLoop {
		internal static readonly List<(double time, MonoBehaviour behaviour, string method)> invokes = new();

		public static double time { get; private set; }

		// One frame: the clock, Start then Update of each live script, the agents, the Invokes due.
		public static void Frame(float seconds) {
			time += seconds;
			foreach (var behaviour in GameObject.scene.ToList().SelectMany(g => g.components.OfType<MonoBehaviour>())) {
				if (!behaviour.gameObject) continue;
				if (!behaviour.started) {
					behaviour.started = true;
					Call(behaviour, "Start");
				}
				Call(behaviour, "Update");
			}
			foreach (var agent in GameObject.scene.SelectMany(g => g.components.OfType<NavMeshAgent>())) agent.Move(seconds);
			foreach (var due in invokes.Where(i => i.time <= time).OrderBy(i => i.time).ToList()) {
				invokes.Remove(due);
				if (due.behaviour.gameObject) Call(due.behaviour, due.method);
			}
		}

		public static void Clear() {
			GameObject.scene.Clear();
			invokes.Clear();
			time = 0;
		}

		static void Call(MonoBehaviour behaviour, string method) =>
			behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);
	}
}
