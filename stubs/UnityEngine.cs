// Stand-in for the Unity engine (namespace UnityEngine): the members that the game's scripts call, and
// the host's part of scenes and frames (Engine). No rendering, physics or sound: materials, clips and
// sprites are names, and a contact is two colliders coming within reach of each other.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public readonly Transform transform;
		readonly List<Component> components = new List<Component> ();
		bool active = true;

		public GameObject (string name)
		{
			this.name = name;
			transform = AddComponent<Transform> ();
			Engine.objects.Add (this);
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public void SetActive (bool value) { active = value; }

		public T AddComponent<T> () where T : Component, new ()
		{
			T component = new T ();
			component.gameObject = this;
			components.Add (component);
			return component;
		}
		public T GetComponent<T> () where T : class { return components.OfType<T> ().FirstOrDefault (); }
		internal IEnumerable<T> GetComponents<T> () { return components.OfType<T> ().ToList (); }

		/// <summary>
		/// A name with a slash in it only matches an object of that exact name in this stub, unlike
		/// Unity, which treats such a name as a path through the hierarchy.
		/// </summary>
		public static GameObject Find (string name) { return Engine.objects.FirstOrDefault (o => o.activeInHierarchy && o.name == name); }
		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag (string tag) { return Engine.objects.FirstOrDefault (o => o.activeInHierarchy && o.tag == tag); }

		internal void Send (string message, object argument)
		{
			foreach (MonoBehaviour script in GetComponents<MonoBehaviour> ())
				script.Send (message, argument);
		}
	}

	public class Component
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T> () where T : class { return gameObject.GetComponent<T> (); }
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation;
		readonly List<Transform> children = new List<Transform> ();
		Transform parentTransform;

		public Transform parent {
			get { return parentTransform; }
			set {
				parentTransform?.children.Remove (this);
				parentTransform = value;
				value?.children.Add (this);
			}
		}
		public int childCount { get { return children.Count; } }
		public Transform GetChild (int index) { return children [index]; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static float Distance (Vector3 a, Vector3 b)
		{
			float dx = b.x - a.x, dy = b.y - a.y, dz = b.z - a.z;
			return (float)Math.Sqrt (dx * dx + dy * dy + dz * dz);
		}
		// Moves at most maxDistanceDelta toward target and never past it.
		public static Vector3 MoveTowards (Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			float distance = Distance (current, target);
			if (distance <= maxDistanceDelta)
				return target;
			float k = maxDistanceDelta / distance;
			return new Vector3 (current.x + (target.x - current.x) * k, current.y + (target.y - current.y) * k, current.z + (target.z - current.z) * k);
		}
		public static bool operator == (Vector3 a, Vector3 b) { return Distance (a, b) < 1e-5f; }
		public static bool operator != (Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals (object other) { return other is Vector3 v && this == v; }
		public override int GetHashCode () { return (x, y, z).GetHashCode (); }
	}

	public struct Quaternion
	{
		public float x, y, z, w;
	}

	public static class Time
	{
		public static float deltaTime;
		public static float timeScale = 1f;
	}

	// Kept in memory for the run; a missing key reads as 0.
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, int> values = new Dictionary<string, int> ();
		public static bool HasKey (string key) { return values.ContainsKey (key); }
		public static int GetInt (string key) { return values.TryGetValue (key, out int value) ? value : 0; }
		public static void SetInt (string key, int value) { values [key] = value; }
		public static void DeleteAll () { values.Clear (); }
	}

	public static class Application
	{
		public static void LoadLevel (string name) { Engine.next = name; }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public static void print (object message) { Console.WriteLine (message); }
		public void Invoke (string methodName, float time) { Engine.invokes.Add ((this, methodName, time)); }

		internal void Send (string message, object argument = null)
		{
			MethodInfo method = GetType ().GetMethod (message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			method?.Invoke (this, BindingFlags.DoNotWrapExceptions, null, method.GetParameters ().Length == 0 ? null : new [] { argument }, null);
		}
	}

	/// <summary>
	/// The host's part: scenes registered by name with the code that builds them, and the frame.
	/// </summary>
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject> ();
		internal static List<(MonoBehaviour target, string method, float left)> invokes = new List<(MonoBehaviour, string, float)> ();
		internal static string next;
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action> ();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)> ();

		public static string scene { get; private set; }
		public static IReadOnlyList<GameObject> Objects { get { return objects; } }

		public static void Register (string name, Action build) { scenes [name] = build; }

		/// <summary>
		/// One frame, in Unity's order: a pending scene load, Awake, Start, Update, the Invoke calls that
		/// are due in scaled time, then contacts.
		/// </summary>
		public static void Frame (float seconds)
		{
			if (next != null) {
				objects.Clear ();
				invokes.Clear ();
				touching.Clear ();
				scene = next;
				next = null;
				scenes [scene] ();
			}
			while (Run (s => !s.awoken, s => { s.awoken = true; s.Send ("Awake"); })) { }
			while (Run (s => !s.started && s.enabled, s => { s.started = true; s.Send ("Start"); })) { }
			Time.deltaTime = seconds * Time.timeScale;
			Run (s => s.started && s.enabled, s => s.Send ("Update"));
			invokes = invokes.Select (c => (c.target, c.method, c.left - Time.deltaTime)).ToList ();
			var due = invokes.Where (c => c.left <= 1e-4f).ToList ();
			invokes.RemoveAll (c => c.left <= 1e-4f);
			foreach (var call in due)
				call.target.Send (call.method);
			Contacts ();
		}

		// Calls each script on an active object that is ready; says whether any was.
		static bool Run (Func<MonoBehaviour, bool> ready, Action<MonoBehaviour> call)
		{
			bool any = false;
			foreach (MonoBehaviour script in objects.SelectMany (o => o.GetComponents<MonoBehaviour> ()).ToList ()) {
				if (script.gameObject.activeInHierarchy && ready (script)) {
					call (script);
					any = true;
				}
			}
			return any;
		}

		// Two active colliders within reach touch: OnTriggerEnter if either is a trigger, else
		// OnCollisionEnter, once until they part.
		static void Contacts ()
		{
			List<Collider> live = objects.Where (o => o.activeInHierarchy).SelectMany (o => o.GetComponents<Collider> ()).ToList ();
			var now = new HashSet<(Collider, Collider)> ();
			for (int i = 0; i < live.Count; i++) {
				for (int j = i + 1; j < live.Count; j++) {
					Collider a = live [i], b = live [j];
					if (!a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy
						|| Vector3.Distance (a.transform.position, b.transform.position) > a.radius + b.radius)
						continue;
					now.Add ((a, b));
					if (touching.Contains ((a, b)))
						continue;
					if (a.isTrigger || b.isTrigger) {
						a.gameObject.Send ("OnTriggerEnter", b);
						b.gameObject.Send ("OnTriggerEnter", a);
					} else {
						a.gameObject.Send ("OnCollisionEnter", new Collision (b.gameObject));
						b.gameObject.Send ("OnCollisionEnter", new Collision (a.gameObject));
					}
				}
			}
			touching = now;
		}
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool> ();
		public void SetBool (string name, bool value) { bools [name] = value; }
		public bool GetBool (string name) { return bools.TryGetValue (name, out bool value) && value; }
	}

	public class Camera : Behaviour
	{
	}

	public class AudioClip : Object
	{
		public AudioClip (string name) { this.name = name; }
	}

	// No time passes for a sound: what was started sounds until it is stopped. oneShot is the last
	// clip that PlayOneShot started.
	public class AudioSource : Behaviour
	{
		public AudioClip clip, oneShot;
		public bool isPlaying { get; private set; }
		public void Play () { isPlaying = true; }
		public void Stop () { isPlaying = false; oneShot = null; }
		public void PlayOneShot (AudioClip clip) { oneShot = clip; }
	}

	public class Material : Object
	{
		public Material (string name) { this.name = name; }
		/// <summary>
		/// Only the name is copied in this stub, unlike Unity, which copies the shader's properties
		/// and keeps the material's own name.
		/// </summary>
		public void CopyPropertiesFromMaterial (Material material) { name = material.name; }
	}

	public class MeshRenderer : Component
	{
		Material[] own = new Material[0];
		// Each renderer holds its own copies, so a change to one stays on that renderer.
		public Material[] materials {
			get { return own; }
			set { own = value.Select (m => new Material (m.name)).ToArray (); }
		}
		public Material material {
			get { return own [0]; }
			set { own [0] = value; }
		}
	}

	public class Collider : Component
	{
		public float radius = 0.5f;
		public bool isTrigger;
	}

	public class Collision
	{
		public readonly GameObject gameObject;
		internal Collision (GameObject gameObject) { this.gameObject = gameObject; }
	}

	public class Sprite : Object
	{
		public Sprite (string name) { this.name = name; }
	}
}
