// A stand-in for the Unity engine, not the engine: the members that the scripts in src/ call,
// written from how they call them, and the few that the start program and the tests need to lay
// out a scene (Engine, Input.SetAxis, BoxCollider) and run its frames. No rendering, no physics
// beyond the raycast.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class GameObject {
		public string name;
		public string tag = "Untagged";
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();

		public GameObject (string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public T AddComponent<T> () where T : Component, new() {
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T> () {
			return components.OfType<T>().FirstOrDefault();
		}

		public static GameObject[] FindGameObjectsWithTag (string tag) {
			return Engine.objects.Where(o => o.tag == tag).ToArray();
		}

		public static GameObject FindGameObjectWithTag (string tag) {
			return Engine.objects.FirstOrDefault(o => o.tag == tag);
		}
	}

	public class Component {
		public GameObject gameObject { get; internal set; }

		public Transform transform {
			get {
				return gameObject.transform;
			}
		}

		public T GetComponent<T> () {
			return gameObject.GetComponent<T>();
		}
	}

	public class Transform : Component {
		public Vector3 position;
		public Transform parent;

		public void Translate (float x, float y, float z) {
			position = position + new Vector3(x, y, z);
		}

		public Transform FindChild (string name) {
			GameObject child = Engine.objects.FirstOrDefault(o => o.transform.parent == this && o.name == name);
			return child == null ? null : child.transform;
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken;
		internal bool started;

		internal object Call (string method) {
			MethodInfo info = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return info == null ? null : info.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
		}

		/// <summary>
		/// Runs the named IEnumerator method at once up to its first yield; Engine.Frame resumes it.
		/// </summary>
		public void StartCoroutine (string methodName) {
			Engine.Step((IEnumerator)Call(methodName));
		}
	}

	/// <summary>
	/// The host's side: the scene's objects and Unity's frame loop.
	/// </summary>
	public static class Engine {
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<(IEnumerator routine, float due)> routines = new List<(IEnumerator, float)>();

		internal static void Step (IEnumerator routine) {
			if (routine.MoveNext()) {
				routines.Add((routine, Time.time + ((WaitForSeconds)routine.Current).seconds));
			}
		}

		/// <summary>
		/// One frame: Awake of each new script, Start of each enabled one before its first Update,
		/// Update of each enabled script, then the coroutines that are due; then time moves on.
		/// </summary>
		public static void Frame () {
			List<MonoBehaviour> scripts = objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
			foreach (MonoBehaviour script in scripts) {
				if (!script.awoken) {
					script.awoken = true;
					script.Call("Awake");
				}
			}
			foreach (MonoBehaviour script in scripts) {
				if (script.enabled && !script.started) {
					script.started = true;
					script.Call("Start");
				}
			}
			foreach (MonoBehaviour script in scripts) {
				if (script.enabled && script.started) {
					script.Call("Update");
				}
			}
			foreach ((IEnumerator routine, float due) entry in routines.ToList()) {
				if (entry.due <= Time.time) {
					routines.Remove(entry);
					Step(entry.routine);
				}
			}
			Time.time += Time.deltaTime;
		}

		/// <summary>
		/// Empties the scene, the coroutines and the input, and sets the clock back to 0.
		/// </summary>
		public static void Clear () {
			objects.Clear();
			routines.Clear();
			Input.axes.Clear();
			Time.time = 0;
		}
	}

	public class WaitForSeconds {
		internal readonly float seconds;

		public WaitForSeconds (float seconds) {
			this.seconds = seconds;
		}
	}

	public static class Time {
		public static readonly float deltaTime = 1 / 64f;
		public static float time;
	}

	public static class Input {
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static float GetAxis (string axisName) {
			float value;
			return axes.TryGetValue(axisName, out value) ? value : 0;
		}

		public static void SetAxis (string axisName, float value) {
			axes[axisName] = value;
		}
	}

	public static class Debug {
		public static void Log (object message) {
			Console.Error.WriteLine(message);
		}
	}

	public static class Random {
		static readonly System.Random random = new System.Random();

		/// <summary>
		/// Both ends included.
		/// </summary>
		public static float Range (float min, float max) {
			return min + (max - min) * (random.Next(16777217) / 16777216f);
		}

		/// <summary>
		/// The top is left out.
		/// </summary>
		public static int Range (int min, int max) {
			return random.Next(min, max);
		}
	}

	public struct Vector3 {
		public float x;
		public float y;
		public float z;

		public static readonly Vector3 zero = new Vector3(0, 0, 0);
		public static readonly Vector3 left = new Vector3(-1, 0, 0);
		public static readonly Vector3 right = new Vector3(1, 0, 0);
		public static readonly Vector3 up = new Vector3(0, 1, 0);
		public static readonly Vector3 down = new Vector3(0, -1, 0);

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator + (Vector3 a, Vector3 b) {
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator - (Vector3 a, Vector3 b) {
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator * (Vector3 a, float d) {
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}

		public static float Distance (Vector3 a, Vector3 b) {
			Vector3 d = a - b;
			return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
		}

		/// <summary>
		/// A critically damped spring of angular frequency 2 / smoothTime, solved exactly over one
		/// frame.
		/// </summary>
		public static Vector3 SmoothDamp (Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime) {
			float omega = 2 / smoothTime;
			Vector3 offset = current - target;
			Vector3 drift = (currentVelocity + offset * omega) * Time.deltaTime;
			float decay = (float)Math.Exp(-omega * Time.deltaTime);
			currentVelocity = (currentVelocity - drift * omega) * decay;
			return target + (offset + drift) * decay;
		}

		public override string ToString () {
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00}, {2:0.00})", x, y, z);
		}
	}

	public struct Vector2 {
		public float x;
		public float y;

		public static implicit operator Vector2 (Vector3 v) {
			return new Vector2 { x = v.x, y = v.y };
		}

		public static float Distance (Vector2 a, Vector2 b) {
			return Vector3.Distance(new Vector3(a.x, a.y, 0), new Vector3(b.x, b.y, 0));
		}
	}

	public struct Bounds {
		public Vector3 min;
		public Vector3 max;

		public Bounds (Vector3 center, Vector3 size) {
			min = center - size * 0.5f;
			max = center + size * 0.5f;
		}
	}

	/// <summary>
	/// A 2D box centred on its object; Physics.Raycast never hits it.
	/// </summary>
	public class Collider2D : Behaviour {
		public Vector3 size;

		public Bounds bounds {
			get {
				return new Bounds(transform.position, size);
			}
		}
	}

	/// <summary>
	/// A 3D box centred on its object, for walls.
	/// </summary>
	public class BoxCollider : Component {
		public Vector3 size;
	}

	public struct RaycastHit {
		public float distance;
	}

	public static class Physics {
		/// <summary>
		/// The nearest BoxCollider that the ray meets, at any length; a box that holds the origin is
		/// not hit.
		/// </summary>
		public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hitInfo) {
			hitInfo = new RaycastHit { distance = float.PositiveInfinity };
			Vector3 unit = direction * (1 / Vector3.Distance(direction, Vector3.zero));
			foreach (BoxCollider box in Engine.objects.SelectMany(o => o.components).OfType<BoxCollider>()) {
				Bounds b = new Bounds(box.transform.position, box.size);
				float near = float.NegativeInfinity;
				float far = float.PositiveInfinity;
				Slab(origin.x, unit.x, b.min.x, b.max.x, ref near, ref far);
				Slab(origin.y, unit.y, b.min.y, b.max.y, ref near, ref far);
				Slab(origin.z, unit.z, b.min.z, b.max.z, ref near, ref far);
				// The ray enters ahead of the origin; a box holding the origin was entered behind it.
				if (near <= far && near > 0 && near < hitInfo.distance) {
					hitInfo.distance = near;
				}
			}
			return hitInfo.distance < float.PositiveInfinity;
		}

		/// <summary>
		/// Narrows [near, far], the ray's lengths inside the box, to those between lo and hi on one
		/// axis.
		/// </summary>
		static void Slab (float origin, float direction, float lo, float hi, ref float near, ref float far) {
			if (direction == 0) {
				if (origin < lo || origin > hi) {
					far = float.NegativeInfinity;
				}
				return;
			}
			float t1 = (lo - origin) / direction;
			float t2 = (hi - origin) / direction;
			near = Math.Max(near, Math.Min(t1, t2));
			far = Math.Min(far, Math.Max(t1, t2));
		}
	}

	public class Animator : Behaviour {
		/// <summary>
		/// The last trigger set.
		/// </summary>
		public string trigger;

		public void SetTrigger (string name) {
			trigger = name;
		}
	}

	public class SpriteRenderer : Behaviour {}

	/// <summary>
	/// An orthographic view 10 across each way, centred on its object; z is the depth from it.
	/// </summary>
	public class Camera : Behaviour {
		const float size = 10;

		public Vector3 WorldToViewportPoint (Vector3 position) {
			Vector3 p = position - transform.position;
			return new Vector3(p.x / size + 0.5f, p.y / size + 0.5f, p.z);
		}

		public Vector3 ViewportToWorldPoint (Vector3 position) {
			return transform.position + new Vector3((position.x - 0.5f) * size, (position.y - 0.5f) * size, position.z);
		}
	}
}
