// A stand-in for the Unity engine, written from this project's calls: input, time, the screen and the frame loop
// that the host drives.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>The host sets each named axis or button; a button is held while its value is not 0.</summary>
	public static class Input
	{
		static readonly Dictionary<string, float> values = new Dictionary<string, float>();
		static Dictionary<string, float> previous = new Dictionary<string, float>();

		public static void SetAxis(string axisName, float value) => values[axisName] = value;
		public static void ResetInputAxes() => values.Clear();
		public static float GetAxis(string axisName) => values.GetValueOrDefault(axisName);
		public static bool GetButton(string buttonName) => GetAxis(buttonName) != 0;
		public static bool GetButtonDown(string buttonName) => GetButton(buttonName) && previous.GetValueOrDefault(buttonName) == 0;
		internal static void EndFrame() => previous = new Dictionary<string, float>(values);
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		/// <summary>The stand-in runs one physics step a frame.</summary>
		public static float fixedDeltaTime => deltaTime;
	}

	public static class Screen
	{
		public static int width => 1920;
		public static int height => 1080;
		public static bool lockCursor { get; set; }
	}

	/// <summary>The host's side: empty the world, and run frames.</summary>
	public static class World
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<(Object target, float time)> destroys = new List<(Object, float)>();
		internal static readonly List<(MonoBehaviour target, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
		static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		public static void Clear()
		{
			objects.Clear();
			destroys.Clear();
			invokes.Clear();
			contacts.Clear();
			Input.ResetInputAxes();
			Input.EndFrame();
			Time.time = 0;
		}

		/// <summary>One frame: time, the physics step and its messages, Start and Update, due Invokes, LateUpdate, due Destroys.</summary>
		public static void Frame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Physics.Step(deltaTime, contacts);
			foreach (var b in Behaviours().Where(b => !b.started)) { b.started = true; Call(b, "Start"); }
			foreach (var b in Behaviours().Where(b => b.started)) if (Running(b)) Call(b, "Update");
			foreach (var due in invokes.Where(i => i.time <= Time.time).ToList())
			{
				invokes.Remove(due);
				if (due.target) Call(due.target, due.method);
			}
			foreach (var b in Behaviours().Where(b => b.started)) if (Running(b)) Call(b, "LateUpdate");
			foreach (var due in destroys.Where(d => d.time <= Time.time).ToList())
			{
				destroys.Remove(due);
				if (due.target is GameObject go) Remove(go);
				else if (due.target is Component c) { c.gameObject.components.Remove(c); c.destroyed = true; }
			}
			Input.EndFrame();
		}

		static void Remove(GameObject go)
		{
			foreach (Transform child in go.transform) Remove(child.gameObject);
			go.transform.parent = null;
			go.destroyed = true;
			go.components.ForEach(c => c.destroyed = true);
			objects.Remove(go);
		}

		static bool Running(Behaviour b) => b && b.enabled && b.gameObject.activeInHierarchy;
		static List<MonoBehaviour> Behaviours() => Live<MonoBehaviour>().Where(Running).ToList();
		internal static List<T> Live<T>() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();

		/// <summary>Awake, once, for each behaviour that has become active in the hierarchy.</summary>
		internal static void Awaken(GameObject go)
		{
			if (!go.activeInHierarchy) return;
			foreach (var b in go.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList()) { b.awoken = true; Call(b, "Awake"); }
			foreach (Transform child in go.transform) Awaken(child.gameObject);
		}

		/// <summary>Calls a message method by name, public or not, with no parameter or the one given; false where there is none.</summary>
		internal static bool Call(MonoBehaviour target, string methodName, object value = null)
		{
			if (!methods.TryGetValue((target.GetType(), methodName), out var method))
			{
				for (var type = target.GetType(); method == null && type != typeof(MonoBehaviour); type = type.BaseType)
					method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length <= 1);
				methods[(target.GetType(), methodName)] = method;
			}
			if (method == null) return false;
			try { method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { value }); }
			catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); }
			return true;
		}
	}
}
