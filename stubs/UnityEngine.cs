// Stand-in for the Unity engine, which cannot run here: only the members that the game's scripts call,
// and Scene, the host's player loop. It draws nothing; AudioSource.Play prints what would be heard.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }

		// a copy of a GameObject, its components and children, active, at the given place
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
		{
			// Only GameObjects can be copied here: a component passed in fails this cast, whereas
			// Unity's Instantiate also accepts a component and returns the copy's matching
			// component.
			GameObject copy = ((GameObject)original).Copy ();
			copy.name = original.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			// The copy is always made active here, even from an inactive prefab; Unity keeps the
			// original's active state, so there an inactive prefab gives an inactive clone.
			copy.SetActive (true);
			return copy;
		}

		// the object and its children leave the scene at the end of the frame
		public static void Destroy (Object obj) { Scene.destroyed.Add ((GameObject)obj); }
	}

	public class GameObject : Object
	{
		public Transform transform;
		public string tag = "Untagged";
		internal bool active = true;
		internal List<Component> components = new List<Component> ();

		public GameObject (string name)
		{
			this.name = name;
			transform = AddComponent<Transform> ();
			Scene.objects.Add (this);
		}

		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive (bool value) { active = value; }

		public T AddComponent<T> () where T : Component, new () { return (T)Attach (new T ()); }
		public T GetComponent<T> () where T : Component { return components.OfType<T> ().FirstOrDefault (); }

		// itself first, then its active children
		public T GetComponentInChildren<T> () where T : Component
		{
			T found = GetComponent<T> ();
			foreach (Transform child in transform.children)
				if (found == null && child.gameObject.active)
					found = child.gameObject.GetComponentInChildren<T> ();
			return found;
		}

		public static GameObject Find (string name) { return Scene.objects.FirstOrDefault (o => o.activeInHierarchy && o.name == name); }
		/// <summary>
		/// A tag that is not defined gives an empty array here, unlike Unity, which throws for an
		/// undefined tag.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag (string tag) { return Scene.objects.Where (o => o.activeInHierarchy && o.tag == tag).ToArray (); }

		Component Attach (Component component)
		{
			component.gameObject = this;
			components.Add (component);
			return component;
		}

		internal GameObject Copy ()
		{
			GameObject copy = new GameObject (name);
			copy.tag = tag;
			copy.active = active;
			copy.transform.position = transform.position;
			copy.transform.rotation = transform.rotation;
			copy.transform.localScale = transform.localScale;
			// Components are copied member by member, so a reference or list held in a field, such
			// as an Animator's triggers, is shared by the original and the copy; Unity copies
			// serialized fields and remaps references into the copied hierarchy.
			foreach (Component component in components)
				if (component != transform)
					copy.Attach (component.Clone ());
			foreach (Transform child in transform.children)
				child.gameObject.Copy ().transform.parent = copy.transform;
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public AudioSource audio { get { return GetComponent<AudioSource> (); } }

		public T GetComponent<T> () where T : Component { return gameObject.GetComponent<T> (); }
		public T GetComponentInChildren<T> () where T : Component { return gameObject.GetComponentInChildren<T> (); }
		internal Component Clone () { return (Component)MemberwiseClone (); }
	}

	public class MonoBehaviour : Component { internal bool started; }

	public class Transform : Component
	{
		/// <summary>
		/// Positions are world positions kept per object, so a child does not move with its parent
		/// here, unlike Unity, where moving a transform moves its children.
		/// </summary>
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = new Vector3 (1, 1, 1);
		internal List<Transform> children = new List<Transform> ();
		Transform parentTransform;

		public Transform parent {
			get { return parentTransform; }
			set {
				if (parentTransform != null)
					parentTransform.children.Remove (this);
				parentTransform = value;
				if (value != null)
					value.children.Add (this);
			}
		}

		public Transform GetChild (int index) { return children [index]; }

		// about and along its own axes
		public void Rotate (float xAngle, float yAngle, float zAngle) { rotation = rotation * Quaternion.Euler (xAngle, yAngle, zAngle); }
		public void Rotate (Vector3 eulerAngles) { Rotate (eulerAngles.x, eulerAngles.y, eulerAngles.z); }
		public void Translate (Vector3 translation) { position = position + rotation * translation; }
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2 (float x, float y) { this.x = x; this.y = y; }
		public static Vector2 operator + (Vector2 a, Vector2 b) { return new Vector2 (a.x + b.x, a.y + b.y); }
		public static Vector2 operator * (Vector2 a, float d) { return new Vector2 (a.x * d, a.y * d); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public static readonly Vector3 forward = new Vector3 (0, 0, 1);

		public Vector3 (float x, float y, float z = 0f) { this.x = x; this.y = y; this.z = z; }
		public float magnitude { get { return MathF.Sqrt (x * x + y * y + z * z); } }
		public Vector3 normalized { get { float m = magnitude; return m > 1E-05f ? this * (1 / m) : new Vector3 (0, 0, 0); } }
		public static float Distance (Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3 (a.x * d, a.y * d, a.z * d); }
	}

	// the maths is System.Numerics'
	public struct Quaternion
	{
		N.Quaternion q;

		Quaternion (N.Quaternion q) { this.q = q; }
		public static Quaternion identity { get { return new Quaternion (N.Quaternion.Identity); } }

		// each angle in 0..360, for Unity's order: z first, then x, then y
		public Vector3 eulerAngles {
			get {
				float x = q.X, y = q.Y, z = q.Z, w = q.W;
				return new Vector3 (Degrees (MathF.Asin (Math.Clamp (2 * (w * x - y * z), -1f, 1f))),
					Degrees (MathF.Atan2 (2 * (w * y + x * z), 1 - 2 * (x * x + y * y))),
					Degrees (MathF.Atan2 (2 * (w * z + x * y), 1 - 2 * (x * x + z * z))));
			}
		}

		public static Quaternion AngleAxis (float angle, Vector3 axis)
		{
			return new Quaternion (N.Quaternion.CreateFromAxisAngle (N.Vector3.Normalize (new N.Vector3 (axis.x, axis.y, axis.z)), angle * Mathf.Deg2Rad));
		}

		public static Quaternion Euler (float x, float y, float z) { return new Quaternion (N.Quaternion.CreateFromYawPitchRoll (y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad)); }
		public static Quaternion Slerp (Quaternion a, Quaternion b, float t) { return new Quaternion (N.Quaternion.Slerp (a.q, b.q, Math.Clamp (t, 0f, 1f))); }
		public static Quaternion operator * (Quaternion a, Quaternion b) { return new Quaternion (a.q * b.q); }

		public static Vector3 operator * (Quaternion a, Vector3 v)
		{
			N.Vector3 r = N.Vector3.Transform (new N.Vector3 (v.x, v.y, v.z), a.q);
			return new Vector3 (r.X, r.Y, r.Z);
		}

		static float Degrees (float radians)
		{
			float d = radians * Mathf.Rad2Deg % 360;
			return d < 0 ? d + 360 : d;
		}
	}

	public static class Mathf
	{
		public const float Infinity = float.PositiveInfinity;
		public const float Deg2Rad = MathF.PI / 180;
		public const float Rad2Deg = 180 / MathF.PI;

		public static float Abs (float f) { return Math.Abs (f); }
		public static float Max (float a, float b) { return Math.Max (a, b); }
		public static float Min (float a, float b) { return Math.Min (a, b); }
		public static float Sin (float f) { return MathF.Sin (f); }
		public static float Cos (float f) { return MathF.Cos (f); }
		public static float Atan2 (float y, float x) { return MathF.Atan2 (y, x); }

		// the shortest signed difference, in -180..180
		public static float DeltaAngle (float current, float target)
		{
			float d = ((target - current) % 360 + 360) % 360;
			return d > 180 ? d - 360 : d;
		}
	}

	public static class Random
	{
		static System.Random generator = new System.Random ();

		// both ends included
		public static float Range (float min, float max) { return min + (max - min) * generator.Next ((1 << 24) + 1) / (1 << 24); }
		// the upper end excluded
		public static int Range (int min, int max) { return generator.Next (min, max); }

		public static Vector2 insideUnitCircle { get { float a = Range (0f, 2 * MathF.PI), r = MathF.Sqrt (Range (0f, 1f)); return new Vector2 (r * MathF.Cos (a), r * MathF.Sin (a)); } }
	}

	public static class Time { public static float deltaTime; }
	public static class Debug { public static void Log (object message) { Console.WriteLine (message); } }
	public class AudioClip : Object { }
	public class TrailRenderer : Component { public float time; }
	public struct AnimatorStateInfo { public float normalizedTime; }

	// the sound device: Play prints what would be heard
	public class AudioSource : Component
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool ignoreListenerVolume;

		public void Play ()
		{
			Console.WriteLine ("{0} plays {1} at volume {2}{3}", name, clip == null ? "nothing" : clip.name, volume, ignoreListenerVolume ? ", ignoring the listener volume" : "");
		}
	}

	public class Animator : Component
	{
		public float length = 1f, time;	// the current state's length and the time spent in it, in seconds
		public List<string> triggers = new List<string> ();	// set and not yet used by a transition

		public AnimatorStateInfo GetCurrentAnimatorStateInfo (int layerIndex) { return new AnimatorStateInfo { normalizedTime = time / length }; }
		/// <summary>
		/// No transition ever runs here, so a set trigger stays in the list and the state never
		/// changes; in Unity a transition that uses a trigger resets it.
		/// </summary>
		public void SetTrigger (string name) { triggers.Add (name); }
	}

	// the host's player loop
	public static class Scene
	{
		internal static List<GameObject> objects = new List<GameObject> ();
		internal static List<GameObject> destroyed = new List<GameObject> ();

		// plays one frame: Start before a behaviour's first Update, every active Update, the animators' time,
		// then the destroyed objects leave
		public static void Frame (float deltaTime)
		{
			Time.deltaTime = deltaTime;
			List<MonoBehaviour> behaviours = objects.Where (o => o.activeInHierarchy).SelectMany (o => o.components.OfType<MonoBehaviour> ()).ToList ();
			foreach (MonoBehaviour behaviour in behaviours.Where (b => !b.started)) {
				behaviour.started = true;
				Call (behaviour, "Start");
			}
			foreach (MonoBehaviour behaviour in behaviours.Where (b => b.gameObject.activeInHierarchy))
				Call (behaviour, "Update");
			foreach (GameObject o in objects.Where (o => o.activeInHierarchy))
				foreach (Animator animator in o.components.OfType<Animator> ())
					animator.time += deltaTime;
			foreach (GameObject o in destroyed) {
				o.transform.parent = null;
				Remove (o);
			}
			destroyed.Clear ();
		}

		static void Call (MonoBehaviour behaviour, string method)
		{
			MethodInfo m = behaviour.GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m != null)
				m.Invoke (behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
		}

		static void Remove (GameObject o)
		{
			objects.Remove (o);
			foreach (Transform child in o.transform.children)
				Remove (child.gameObject);
		}
	}
}
