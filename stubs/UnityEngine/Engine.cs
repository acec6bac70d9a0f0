// Stand-in for the Unity engine, which cannot run here: only what this project calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>The host's side: the scene builders, the inputs held in a frame, the frame itself, the quit.</summary>
	public static class Host
	{
		public static void AddScene(int index, Action build) => Engine.builders[index] = build;

		/// <summary>The keys and buttons held in the next frame, and axes as Name=value.</summary>
		public static void Hold(IEnumerable<string> names) => Input.Hold(names);

		public static void Frame() => Engine.Frame();

		public static void Quit() => Engine.Quit();
	}

	internal static class Engine
	{
		internal static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<GameObject> toDestroy = new List<GameObject>();
		internal static int sceneToLoad = -1;
		static bool building;
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		internal static IEnumerable<T> All<T>() => objects.ToList().SelectMany(o => o.components.OfType<T>().ToList());

		static IEnumerable<T> Running<T>() where T : Behaviour => All<T>().Where(c => c && c.isActiveAndEnabled);

		internal static void Send(Component target, string message, params object[] arguments)
		{
			Type type = target.GetType();
			if (!messages.TryGetValue((type, message), out MethodInfo method))
			{
				method = messages[(type, message)] = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			}
			method?.Invoke(target, arguments);
		}

		/// <summary>Awake for each script of an active object that has not had it yet.</summary>
		internal static void Wake(GameObject target)
		{
			if (building || !target.activeInHierarchy)
			{
				return;
			}
			foreach (MonoBehaviour script in target.components.OfType<MonoBehaviour>().Where(s => !s.awoken).ToList())
			{
				script.awoken = true;
				Send(script, "Awake");
			}
			foreach (Transform child in target.transform)
			{
				Wake(child.gameObject);
			}
		}

		/// <summary>
		/// Here a frame runs Update, then animators, agents and rigidbodies, then LateUpdate, and
		/// only then sends trigger messages; in Unity, physics and its trigger messages come before
		/// Update.
		/// </summary>
		internal static void Frame()
		{
			LoadScene();
			List<MonoBehaviour> starting;
			while ((starting = Running<MonoBehaviour>().Where(s => !s.started).ToList()).Count > 0)
			{
				foreach (MonoBehaviour script in starting)
				{
					script.started = true;
					Send(script, "Start");
				}
			}
			foreach (MonoBehaviour script in Running<MonoBehaviour>().Where(s => s.started))
			{
				Send(script, "Update");
			}
			foreach (Animator animator in Running<Animator>())
			{
				animator.Move();
			}
			foreach (NavMeshAgent agent in Running<NavMeshAgent>())
			{
				agent.Move();
			}
			foreach (Rigidbody body in All<Rigidbody>().Where(b => b && b.gameObject.activeInHierarchy))
			{
				body.Move();
			}
			foreach (MonoBehaviour script in Running<MonoBehaviour>().Where(s => s.started))
			{
				Send(script, "LateUpdate");
			}
			Physics.SendTriggers();
			foreach (GameObject target in toDestroy.ToList())
			{
				DestroyNow(target);
			}
			toDestroy.Clear();
			LoadScene();
			Screen.Show();
			Input.EndFrame();
			Time.time += Time.deltaTime;
		}

		static void LoadScene()
		{
			if (sceneToLoad < 0)
			{
				return;
			}
			int index = sceneToLoad;
			sceneToLoad = -1;
			foreach (GameObject root in objects.Where(o => !o.transform.parent && !o.kept).ToList())
			{
				DestroyNow(root);
			}
			building = true;
			builders[index]();
			building = false;
			foreach (GameObject root in objects.Where(o => !o.transform.parent).ToList())
			{
				Wake(root);
			}
		}

		static void DestroyNow(GameObject target)
		{
			if (target.destroyed)
			{
				return;
			}
			foreach (Transform child in target.transform)
			{
				DestroyNow(child.gameObject);
			}
			foreach (MonoBehaviour script in target.components.OfType<MonoBehaviour>().Where(s => s.awoken))
			{
				Send(script, "OnDestroy");
			}
			target.destroyed = true;
			target.transform.Attach(null);
			objects.Remove(target);
		}

		/// <summary>OnApplicationQuit for every running script, then the application ends: nothing is left.</summary>
		internal static void Quit()
		{
			foreach (MonoBehaviour script in All<MonoBehaviour>().Where(s => s.awoken && s.gameObject.activeInHierarchy))
			{
				Send(script, "OnApplicationQuit");
			}
			foreach (GameObject root in objects.Where(o => !o.transform.parent).ToList())
			{
				DestroyNow(root);
			}
			toDestroy.Clear();
			sceneToLoad = -1;
			Time.time = 0;
			Random.InitState(0);
			Input.Hold(new string[0]);
			Input.EndFrame();
			Physics.touching.Clear();
			Screen.showing.Clear();
		}
	}
}
