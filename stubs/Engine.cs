// Stand-in for the Unity engine's own part, which a host program drives: the scene is wired first,
// then Load awakens every component, and each Frame runs Start and Update, the tweens, the
// coroutines and the contacts, at a fixed frame time.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		/// <summary>Seconds since the launch.</summary>
		internal static double now;

		class Routine
		{
			public IEnumerator steps;
			public double start;
			public float wait;
		}

		static readonly List<Routine> routines = new List<Routine>();

		/// <summary>Forgets the scene and the engine's state, as a new launch of the program would.</summary>
		public static void Reset()
		{
			objects.Clear();
			routines.Clear();
			DG.Tweening.DOTween.tweens.Clear();
			now = 0;
			Input.touches = new Touch[0];
			AudioListener.volume = 1;
			Application.targetFrameRate = -1;
			PlayerPrefs.Reload();
			SmartLocalization.LanguageManager.instance = null;
			Store.InAppStore.paid = false;
		}

		public static IEnumerable<T> Components<T>() where T : class
		{
			return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>());
		}

		internal static IEnumerable<BoxCollider> Colliders()
		{
			return Components<BoxCollider>().Where(c => c.enabled);
		}

		/// <summary>Calls a message method such as Awake or OnTriggerEnter by name, as Unity does.</summary>
		internal static void Send(Component target, string message, params object[] args)
		{
			var method = target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null)
				method.Invoke(target, args);
		}

		public static void Load()
		{
			foreach (var component in objects.SelectMany(o => o.components).ToList())
				Send(component, "Awake");
		}

		internal static void StartCoroutine(IEnumerator steps)
		{
			Resume(new Routine { steps = steps });
		}

		static void Resume(Routine routine)
		{
			routines.Remove(routine);
			if (!routine.steps.MoveNext())
				return;
			var wait = routine.steps.Current as WaitForSeconds;
			routine.start = now;
			routine.wait = wait == null ? 0 : wait.seconds;
			routines.Add(routine);
		}

		public static void Frame()
		{
			now += Time.deltaTime;
			var behaviours = Components<MonoBehaviour>().ToList();
			foreach (var b in behaviours.Where(b => b.enabled && !b.started))
			{
				b.started = true;
				Send(b, "Start");
			}
			foreach (var b in behaviours.Where(b => b.enabled && b.started))
				Send(b, "Update");
			DG.Tweening.DOTween.Step(now);
			// A tween and a wait of the same length, begun together, end in the same frame.
			foreach (var routine in routines.Where(r => now - r.start >= r.wait).ToList())
				Resume(routine);
			Contacts();
		}

		public static void Run(float seconds)
		{
			for (int i = 0; i < System.Math.Round(seconds / Time.deltaTime); i++)
				Frame();
		}

		/// <summary>
		/// A body's enabled box that starts to overlap another enabled box gets OnTriggerEnter when
		/// that one is a trigger, else OnCollisionEnter while the body is not kinematic.
		/// </summary>
		static void Contacts()
		{
			foreach (var body in Components<Rigidbody>().ToList())
			{
				var own = body.GetComponent<BoxCollider>();
				var touching = new HashSet<Collider>();
				if (own != null && own.enabled)
					foreach (var other in Colliders().Where(c => c != own && c.Overlaps(own) && (c.isTrigger || !body.isKinematic)))
						touching.Add(other);
				var entered = touching.Except(body.touching).ToList();
				body.touching = touching;
				foreach (var other in entered)
					foreach (var script in body.gameObject.components.OfType<MonoBehaviour>())
						if (other.isTrigger)
							Send(script, "OnTriggerEnter", other);
						else
							Send(script, "OnCollisionEnter", new Collision { gameObject = other.gameObject });
			}
		}
	}
}
