// Stand-in for the Unity engine: only the members the game's scripts call, and the engine's part they rely on
// (the frame loop, coroutines, scene loading, a plain box physics, PlayerPrefs in a file). Nothing is drawn or heard.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class HeaderAttribute : Attribute { public HeaderAttribute(string header){} }

	public class Object {
		public string name;
		internal bool destroyed;

		/// <summary>
		/// Only a GameObject can be cloned here, as the cast throws for anything else, unlike
		/// Unity, whose Instantiate also takes a component and clones its object.
		/// </summary>
		public static Object Instantiate(Object original){
			var g = (GameObject)original.MemberwiseClone();
			g.name += "(Clone)";
			g.components = g.components.Select(c => { var copy = (Component)c.MemberwiseClone(); copy.gameObject = g; return copy; }).ToList();
			Engine.scene.Add(g);
			return g;
		}

		/// <summary>
		/// Removal is immediate here, unlike Unity, which destroys the object only after the
		/// current frame's update.
		/// </summary>
		public static void Destroy(Object obj){
			if (obj is null) return;
			if (obj is GameObject g) { Engine.scene.Remove(g); g.components.ForEach(c => c.destroyed = true); }
			obj.destroyed = true;
		}

		public static T[] FindObjectsOfType<T>() => Engine.scene.Where(g => g.activeSelf).SelectMany(g => g.components).OfType<T>().ToArray();
		public static T FindObjectOfType<T>() => FindObjectsOfType<T>().FirstOrDefault();

		// As in Unity, a destroyed object equals null.
		public static bool operator ==(Object a, Object b) => (a is null || a.destroyed) && (b is null || b.destroyed) || ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => this == o as Object;
		public override int GetHashCode() => base.GetHashCode();
	}

	public sealed class GameObject : Object {
		internal List<Component> components = new List<Component>();
		public string tag = "Untagged";
		public bool activeSelf { get; private set; } = true;
		public bool active { get => activeSelf; set => SetActive(value); }
		public GameObject gameObject => this;
		public Transform transform => GetComponent<Transform>();

		public GameObject(string name){ this.name = name; AddComponent<Transform>(); Engine.scene.Add(this); }

		/// <summary>
		/// Only the flag changes: no OnEnable or OnDisable is sent, unlike Unity.
		/// </summary>
		public void SetActive(bool value){ activeSelf = value; }
		/// <summary>
		/// Awake comes at the next frame here, unlike Unity, which calls it during AddComponent on
		/// an active object.
		/// </summary>
		public T AddComponent<T>() where T : Component, new(){ var c = new T { gameObject = this }; components.Add(c); return c; }
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		/// <summary>
		/// Matches the plain name and checks activeSelf only, unlike Unity, which also takes a
		/// slash path and skips objects under an inactive parent.
		/// </summary>
		public static GameObject Find(string name) => Engine.scene.FirstOrDefault(g => g.activeSelf && g.name == name);
		public static GameObject FindGameObjectWithTag(string tag) => Engine.scene.FirstOrDefault(g => g.activeSelf && g.tag == tag);
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Behaviour : Component { public bool enabled = true; }

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		public void StartCoroutine(string methodName){
			var routine = (IEnumerator)GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(this, null);
			Engine.Resume(new Engine.Coroutine { owner = this, routine = routine });
		}
	}

	public class Transform : Component {
		public Vector3 position;
		public Quaternion rotation = Quaternion.Euler(0, 0, 0);
		public Transform parent;
		// Transforms do not nest here: local and world values are one.
		public Quaternion localRotation { get => rotation; set => rotation = value; }
		public Vector3 localEulerAngles { set => rotation = Quaternion.Euler(value.x, value.y, value.z); }

		public void Translate(Vector3 translation){ position = position + rotation * translation; }
		public void Rotate(Vector3 axis, float angle){ rotation = rotation * Quaternion.AngleAxis(angle, axis); }
		public Transform Find(string name) => Engine.scene.Select(g => g.transform).FirstOrDefault(t => t.parent == this && t.gameObject.name == name);
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z){ this.x = x; this.y = y; this.z = z; }
		public static Vector3 right => new Vector3(1, 0, 0);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
	}

	public struct Quaternion {
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w){ this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion AngleAxis(float angle, Vector3 axis){
			double half = angle * Math.PI / 360, s = Math.Sin(half);
			return new Quaternion((float)(axis.x * s), (float)(axis.y * s), (float)(axis.z * s), (float)Math.Cos(half));
		}
		// Unity's order: z, then x, then y, in degrees.
		public static Quaternion Euler(float x, float y, float z) => AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		public static Vector3 operator *(Quaternion q, Vector3 v){
			var r = q * new Quaternion(v.x, v.y, v.z, 0) * new Quaternion(-q.x, -q.y, -q.z, q.w);
			return new Vector3(r.x, r.y, r.z);
		}
	}

	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float timeScale = 1;
	}

	public enum KeyCode { A, D, S, W }

	public static class Input {
		public static bool GetKey(KeyCode key) => Engine.keys.Contains(key);
		public static bool GetKeyUp(KeyCode key) => Engine.lastKeys.Contains(key) && !Engine.keys.Contains(key);
	}

	public static class Debug { public static void Log(object message){ Console.WriteLine(message); } }

	// Kept in a file, written at the end of a frame that changed them, so that money and purchases outlive the program.
	public static class PlayerPrefs {
		public static string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity3d", "PlayerPrefs.txt");
		static Dictionary<string, int> prefs;
		static Dictionary<string, int> Prefs => prefs ??= File.Exists(path)
			? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
			: new Dictionary<string, int>();

		public static bool HasKey(string key) => Prefs.ContainsKey(key);
		public static int GetInt(string key) => Prefs.TryGetValue(key, out var value) ? value : 0;
		internal static bool changed;
		public static void SetInt(string key, int value){ Prefs[key] = value; changed = true; }
		public static void DeleteAll(){ prefs = new Dictionary<string, int>(); changed = true; }
		public static void Save(){
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllLines(path, Prefs.Select(p => p.Key + "=" + p.Value));
			changed = false;
		}
	}

	public static class Application {
		public static int loadedLevel { get; internal set; } = -1;
		// Takes effect at the next frame, as in Unity.
		public static void LoadLevel(int index){ Engine.nextLevel = index; }
		public static void Quit(){ Engine.quit = true; }
		/// <summary>
		/// Only logs the address, unlike Unity, which opens it.
		/// </summary>
		public static void OpenURL(string url){ Debug.Log("OpenURL " + url); }
	}

	public enum ForceMode { Impulse }

	/// <summary>
	/// No gravity, drag or rotation act here, unlike Unity's Rigidbody, which falls under gravity
	/// by default.
	/// </summary>
	public class Rigidbody : Component {
		public Vector3 velocity;
		// A mass of 1: an impulse adds to the velocity as it is.
		public void AddForce(Vector3 force, ForceMode mode){ velocity = velocity + force; }
	}

	public class Collision { public Transform transform; }

	public class WaitForSeconds { internal float seconds; public WaitForSeconds(float seconds){ this.seconds = seconds; } }

	public class AudioClip : Object {}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public void Play(){ Debug.Log("sound: " + clip.name + " plays"); }
		public void Stop(){ Debug.Log("sound: " + clip.name + " stops"); }
		public void PlayOneShot(AudioClip sound){ Debug.Log("sound: " + sound.name + " plays once"); }
	}

	// The engine's own part, which the host (the program that builds the scenes) drives.
	public static class Engine {
		internal class Coroutine { public MonoBehaviour owner; public IEnumerator routine; public float until; }

		public const float step = 0.02f;
		public static Action[] levels;
		internal static readonly List<GameObject> scene = new List<GameObject>();
		public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> lastKeys = new HashSet<KeyCode>();
		internal static int? nextLevel;
		public static bool quit;
		static List<Coroutine> coroutines = new List<Coroutine>();
		static HashSet<(Rigidbody, Rigidbody)> touching = new HashSet<(Rigidbody, Rigidbody)>();

		// A prefab: an object kept out of the scene, to be instantiated.
		public static GameObject Prefab(string name){ var g = new GameObject(name); scene.Remove(g); return g; }

		public static void Run(float seconds){ for (float t = 0; t < seconds; t += step) Frame(); }

		public static void Frame(){
			if (nextLevel is int level) {
				nextLevel = null;
				scene.ToList().ForEach(Object.Destroy);
				coroutines.Clear(); touching.Clear();
				Application.loadedLevel = level;
				levels[level]();
			}
			Time.deltaTime = step * Time.timeScale;
			List<MonoBehaviour> fresh;
			while ((fresh = Live().Where(b => !b.awoken).ToList()).Count > 0)
				fresh.ForEach(b => { b.awoken = true; Send(b, "Awake"); });
			Live().Where(b => !b.started).ToList().ForEach(b => { b.started = true; Send(b, "Start"); });
			// FixedUpdate runs once a frame with the frame's delta time here, unlike Unity, where
			// it runs on its own fixed step, zero or more times a frame.
			Live().Where(b => b.started).ToList().ForEach(b => Send(b, "FixedUpdate"));
			Physics();
			Live().Where(b => b.started).ToList().ForEach(b => Send(b, "Update"));
			// A coroutine stops only when its owner is destroyed, unlike Unity, which also stops
			// it when the owner's object is deactivated.
			foreach (var c in coroutines.ToList())
				if (c.owner.destroyed) coroutines.Remove(c);
				else if (Time.time >= c.until) { coroutines.Remove(c); Resume(c); }
			Time.time += Time.deltaTime;
			lastKeys = new HashSet<KeyCode>(keys);
			if (PlayerPrefs.changed) PlayerPrefs.Save();
		}

		internal static void Resume(Coroutine c){
			if (!c.routine.MoveNext()) return;
			c.until = Time.time + ((c.routine.Current as WaitForSeconds)?.seconds ?? 0);
			coroutines.Add(c);
		}

		static IEnumerable<MonoBehaviour> Live() => Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.enabled);

		// As in Unity, an exception in a script is logged and the frame goes on.
		static void Send(MonoBehaviour b, string message, params object[] args){
			if (b.destroyed) return;
			var method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try { method?.Invoke(b, method.GetParameters().Length == 0 ? null : args); }
			catch (TargetInvocationException e) { Debug.Log(e.InnerException); }
		}

		// Velocity moves the bodies; two bodies, each a box 2 x 2 x 4, meet when they start to overlap.
		static void Physics(){
			var bodies = Object.FindObjectsOfType<Rigidbody>().ToList();
			bodies.ForEach(r => r.transform.position = r.transform.position + r.velocity * Time.deltaTime);
			for (int i = 0; i < bodies.Count; i++)
				for (int j = i + 1; j < bodies.Count; j++) {
					Vector3 a = bodies[i].transform.position, b = bodies[j].transform.position;
					var pair = (bodies[i], bodies[j]);
					if (Math.Abs(a.x - b.x) >= 2 || Math.Abs(a.y - b.y) >= 2 || Math.Abs(a.z - b.z) >= 4) touching.Remove(pair);
					else if (touching.Add(pair)) { Collide(pair.Item1, pair.Item2); Collide(pair.Item2, pair.Item1); }
				}
		}

		static void Collide(Rigidbody body, Rigidbody other){
			body.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(b => Send(b, "OnCollisionEnter", new Collision { transform = other.transform }));
		}
	}
}

namespace UnityEngine.UI {
	public class Text : MonoBehaviour { public string text = ""; }

	public class Button : MonoBehaviour {
		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		public class ButtonClickedEvent {
			readonly List<Action> listeners = new List<Action>();
			public void AddListener(Action call){ listeners.Add(call); }
			public void Invoke(){ listeners.ToList().ForEach(l => l()); }
		}
	}
}
