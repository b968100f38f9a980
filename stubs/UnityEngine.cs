// Stand-in for the Unity engine's scripting API (UnityEngine, UnityEngine.UI.Text, UnityEngine.Rendering):
// only the members that the game's scripts call. Unity itself cannot run here; Engine.cs does its part.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }
		/// <summary>
		/// Only a null check; Unity's also counts a destroyed object as false.
		/// </summary>
		public static implicit operator bool(Object o) { return (object)o != null; }
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public int layer;
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();
		bool active = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		/// <summary>
		/// Sends no OnEnable or OnDisable, which Unity does.
		/// </summary>
		public void SetActive(bool value) { active = value; }

		public T GetComponent<T>() where T : class { return components.OfType<T>().FirstOrDefault(); }

		public T GetComponentInParent<T>() where T : class
		{
			for (var t = transform; t != null; t = t.parent)
				if (t.GetComponent<T>() != null)
					return t.GetComponent<T>();
			return null;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			// Awake is not called here, unlike Unity, which calls it during AddComponent on an
			// active object; Engine.Load sends it instead.
			var component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }

		public T GetComponentInChildren<T>() where T : class
		{
			if (!gameObject.activeInHierarchy)
				return null;
			return GetComponent<T>() ?? transform.children.Select(c => c.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
		}
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field: changing it calls no OnEnable or OnDisable, unlike Unity.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		/// <summary>
		/// Unity's returns a Coroutine and stops the routine when the object is deactivated; here
		/// the routine runs on regardless.
		/// </summary>
		public void StartCoroutine(IEnumerator routine) { Engine.StartCoroutine(routine); }
	}

	public class Transform : Component
	{
		public Transform parent { get; private set; }
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 localPosition;
		public Quaternion rotation;
		public Vector3 localScale = Vector3.one;

		/// <summary>World position: children follow their parent's position (rotation and scale are not passed on).</summary>
		public Vector3 position
		{
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		public void SetParent(Transform newParent)
		{
			var world = position;
			if (parent != null)
				parent.children.Remove(this);
			parent = newParent;
			// A null parent throws here, while Unity's SetParent(null) moves the object to the
			// root.
			newParent.children.Add(this);
			position = world;
		}
	}

	public struct Vector2
	{
		public float x, y;
		public static readonly Vector2 zero = new Vector2(0, 0);
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public void Set(float newX, float newY) { x = newX; y = newY; }
		/// <summary>
		/// Exact comparison, unlike Unity's, which treats nearly equal vectors as equal.
		/// </summary>
		public static bool operator ==(Vector2 a, Vector2 b) { return a.x == b.x && a.y == b.y; }
		public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public static readonly Vector3 zero = new Vector3(0, 0, 0);
		public static readonly Vector3 one = new Vector3(1, 1, 1);
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public void Set(float newX, float newY, float newZ) { x = newX; y = newY; z = newZ; }
		public float this[int i] { get { return i == 0 ? x : i == 1 ? y : z; } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float k) { return new Vector3(a.x * k, a.y * k, a.z * k); }
		public static Vector3 operator *(float k, Vector3 a) { return a * k; }
		/// <summary>Exactly b when t is 1, so a tween ends on its target.</summary>
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a * (1 - t) + b * t; }
	}

	/// <summary>Holds only Euler angles.</summary>
	public struct Quaternion
	{
		public Vector3 eulerAngles;
		public static Quaternion Euler(Vector3 angles) { return new Quaternion { eulerAngles = angles }; }
	}

	public static class Mathf
	{
		public static float Abs(float f) { return System.Math.Abs(f); }
		public static int RoundToInt(float f) { return (int)System.Math.Round(f); }
		public static float Min(params float[] values) { return values.Min(); }
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();
		/// <summary>The upper bound is excluded for ints, as in Unity.</summary>
		public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
	}

	public static class Time
	{
		/// <summary>
		/// Always 1/60 s, whatever the real frame time, unlike Unity.
		/// </summary>
		public static float deltaTime { get { return 1f / 60f; } }
	}

	public static class Screen
	{
		public static int width { get { return 1080; } }
		public static int height { get { return 1920; } }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
	}

	public static class Input
	{
		/// <summary>Set by the host for one frame.</summary>
		public static Touch[] touches = new Touch[0];
		public static int touchCount { get { return touches.Length; } }
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
	}

	public struct RaycastHit
	{
		public Transform transform;
	}

	public static class Physics
	{
		/// <summary>The nearest enabled box on the mask that the segment enters; a box holding the start point is skipped.</summary>
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
		{
			hitInfo = default(RaycastHit);
			float nearest = 2;
			foreach (var box in Engine.Colliders().Where(b => (layerMask & (1 << b.gameObject.layer)) != 0))
			{
				float entry = box.Entry(start, end);
				if (entry < nearest)
				{
					nearest = entry;
					hitInfo.transform = box.transform;
				}
			}
			return nearest <= 1;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		Vector3 Min { get { return transform.position + center - size * 0.5f; } }
		Vector3 Max { get { return transform.position + center + size * 0.5f; } }

		internal bool Overlaps(BoxCollider other)
		{
			Vector3 min = Min, max = Max, otherMin = other.Min, otherMax = other.Max;
			for (int i = 0; i < 3; i++)
				if (min[i] >= otherMax[i] || otherMin[i] >= max[i])
					return false;
			return true;
		}

		/// <summary>Where along the segment (0..1) it enters this box, or 2 when it misses or starts inside.</summary>
		internal float Entry(Vector3 a, Vector3 b)
		{
			Vector3 min = Min, max = Max;
			float enter = float.NegativeInfinity, leave = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float d = b[i] - a[i];
				if (d == 0)
				{
					if (a[i] <= min[i] || a[i] >= max[i])
						return 2;
					continue;
				}
				float t1 = (min[i] - a[i]) / d, t2 = (max[i] - a[i]) / d;
				enter = System.Math.Max(enter, System.Math.Min(t1, t2));
				leave = System.Math.Min(leave, System.Math.Max(t1, t2));
			}
			return enter > 0 && enter <= leave && enter <= 1 ? enter : 2;
		}
	}

	public class Collision
	{
		public GameObject gameObject;
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
		internal HashSet<Collider> touching = new HashSet<Collider>();
	}

	/// <summary>Plays nothing; it records the triggers and bools it is given.</summary>
	public class Animator : Behaviour
	{
		public string lastTrigger;
		public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		public void SetTrigger(string trigger) { lastTrigger = trigger; }
		public void SetBool(string key, bool value) { bools[key] = value; }
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		/// <summary>There is no sound device here.</summary>
		public void Play() { }
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public bool receiveShadows = true;
		public Rendering.ReflectionProbeUsage reflectionProbeUsage = Rendering.ReflectionProbeUsage.BlendProbes;
		public Rendering.LightProbeUsage lightProbeUsage = Rendering.LightProbeUsage.BlendProbes;
		public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
	}

	public class MeshRenderer : Renderer { }

	public class Light : Behaviour
	{
		public float intensity = 1;
	}

	public class Canvas : Behaviour { }

	/// <summary>A plain fixed projection: the camera looks along +x, 100 pixels to a unit, depth in z of the screen point.</summary>
	public class Camera : Behaviour
	{
		public static Camera main { get { return Engine.Components<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera"); } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			return transform.position + new Vector3(p.z, (p.y - Screen.height / 2f) / 100f, -(p.x - Screen.width / 2f) / 100f);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			var d = p - transform.position;
			return new Vector3(Screen.width / 2f - d.z * 100f, Screen.height / 2f + d.y * 100f, d.x);
		}
	}

	/// <summary>Kept in a file under Application.persistentDataPath, written at each change.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "prefs.txt"); } }

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
					values = File.Exists(FilePath) ? File.ReadAllLines(FilePath).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
				return values;
			}
		}

		internal static void Reload() { values = null; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static string GetString(string key, string defaultValue) { return HasKey(key) ? Values[key] : defaultValue; }
		public static int GetInt(string key, int defaultValue) { return HasKey(key) ? int.Parse(Values[key]) : defaultValue; }
		public static void SetInt(string key, int value) { SetString(key, value.ToString()); }

		public static void SetString(string key, string value)
		{
			Values[key] = value;
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + p.Value));
		}
	}

	public static class Application
	{
		/// <summary>
		/// Setting it changes nothing here; frames still advance 1/60 s each.
		/// </summary>
		public static int targetFrameRate = -1;
		/// <summary>Where saves go; a test may point it elsewhere.</summary>
		public static string persistentDataPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "lane-game");
	}

	public static class Debug
	{
		public static void Log(object message) { System.Console.Error.WriteLine(message); }
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class HideInInspector : System.Attribute { }
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
	}
}

namespace UnityEngine.Rendering
{
	public enum ReflectionProbeUsage { Off, BlendProbes }
	public enum LightProbeUsage { Off, BlendProbes }
	public enum ShadowCastingMode { Off, On, ShadowsOnly }
}
