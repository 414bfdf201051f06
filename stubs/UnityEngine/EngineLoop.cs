// Host entry of the UnityEngine stand-in: plays the engine's main loop. Step runs one frame
// (time, fixed steps with physics, Start, Update, coroutines and invokes, LateUpdate, destroys);
// Reset empties the scene for the next test; CreatePrefab makes an asset object to instantiate.
// Messages are methods found by name on the component's class and its bases, any visibility.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		internal sealed class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float due, repeat;
		}

		internal static List<GameObject> sceneObjects = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Invocation> invokes = new List<Invocation>();
		static List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		static List<GameObject> prefabs = new List<GameObject>();
		static float fixedAccumulator;
		static Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();

		public static GameObject CreatePrefab(string name)
		{
			GameObject go = new GameObject(name, true);
			prefabs.Add(go);
			return go;
		}

		public static void Step(float dt)
		{
			Time.frameCount++;
			// Real time advances by the host's dt on each step rather than by the wall clock as in
			// Unity, so a step of 0.1 moves realtimeSinceStartup by exactly 0.1 whatever timeScale
			// is.
			Time.realtimeSinceStartup += dt;
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;
			float frameDelta = Time.deltaTime;

			RunStarts();
			fixedAccumulator += frameDelta;
			// Neither deltaTime nor the number of fixed steps in a frame is capped here, unlike
			// Unity, where Time.maximumDeltaTime limits both; a step of 1 second with
			// fixedDeltaTime 0.02 runs 50 FixedUpdate and physics passes in one frame.
			while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f && Time.fixedDeltaTime > 0)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Broadcast("FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
			}
			Time.deltaTime = frameDelta;

			RunStarts();
			Broadcast("Update");
			RunCoroutines();
			RunInvokes();
			Broadcast("LateUpdate");

			List<KeyValuePair<Object, float>> due = pendingDestroys.FindAll(d => d.Value <= Time.time);
			pendingDestroys.RemoveAll(d => d.Value <= Time.time);
			foreach (KeyValuePair<Object, float> d in due)
				Object.DestroyImmediate(d.Key);
			Input.EndFrame();
		}

		public static void Run(float seconds, float dt)
		{
			int steps = (int)Math.Ceiling(seconds / dt - 1e-3);
			for (int i = 0; i < steps; i++)
				Step(dt);
		}

		public static void Reset()
		{
			foreach (GameObject go in sceneObjects.ToArray())
				if (go.transform.parent == null)
					Object.DestroyImmediate(go);
			foreach (GameObject go in prefabs)
				Object.DestroyImmediate(go);
			sceneObjects.Clear();
			prefabs.Clear();
			coroutines.Clear();
			invokes.Clear();
			pendingDestroys.Clear();
			fixedAccumulator = 0;
			AssetBundle.ClearRegistry();
			Time.Reset();
			Input.Reset();
			Random.seed = 1;
			Screen.width = 800;
			Screen.height = 480;
			Application.Reset();
			SystemInfo.Reset();
			PlayerPrefs.Forget();
			QualitySettings.antiAliasing = 0;
			QualitySettings.pixelLightCount = 0;
			Shader.globalMaximumLOD = int.MaxValue;
		}

		internal static void ScheduleDestroy(Object obj, float due)
		{
			pendingDestroys.Add(new KeyValuePair<Object, float>(obj, due));
		}

		// Brings the lifecycle of every component in the hierarchy in line with its state:
		// Awake once the object is live, OnEnable/OnDisable as it starts or stops receiving.
		internal static void Refresh(GameObject root)
		{
			foreach (Transform t in root.transform.Subtree())
				foreach (Component c in t.gameObject.components.ToArray())
					Refresh(c);
		}

		internal static void Refresh(Component c)
		{
			if (c.go == null || c.destroyed)
				return;
			if (c.go.Live && !c.dying && !c.awoken)
			{
				c.awoken = true;
				Send(c, "Awake");
			}
			// Coroutines stop with the object (not when only the behaviour is disabled).
			if (!c.go.Live && coroutines.Count > 0)
				coroutines.RemoveAll(r => r.owner == (object)c);
			if (c.Receives() && !c.onEnabledCalled)
			{
				c.onEnabledCalled = true;
				Send(c, "OnEnable");
			}
			else if (!c.Receives() && c.onEnabledCalled)
			{
				c.onEnabledCalled = false;
				Send(c, "OnDisable");
			}
		}

		// Drops the coroutines and invokes of a destroyed component.
		internal static void Forget(Component c)
		{
			coroutines.RemoveAll(r => r.owner == (object)c);
			invokes.RemoveAll(i => i.owner == (object)c);
		}

		static void RunStarts()
		{
			foreach (GameObject go in sceneObjects.ToArray())
				foreach (Component c in go.components.ToArray())
					if (!c.started && c.Receives())
					{
						c.started = true;
						object r = Call(c, "Start", null, false);
						if (r is IEnumerator e && c is MonoBehaviour mb)
							mb.StartCoroutine(e);
					}
		}

		static void Broadcast(string message)
		{
			foreach (GameObject go in sceneObjects.ToArray())
				foreach (Component c in go.components.ToArray())
					if (c.started && c.Receives())
						Send(c, message);
		}

		static void RunCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (c.Ready() && coroutines.Contains(c))
					c.MoveNext();
			coroutines.RemoveAll(c => c.done);
		}

		static void RunInvokes()
		{
			foreach (Invocation i in invokes.ToArray())
			{
				if (i.due > Time.time || !invokes.Contains(i))
					continue;
				if (i.repeat > 0)
					i.due += Math.Max(i.repeat, Time.deltaTime);
				else
					invokes.Remove(i);
				Call(i.owner, i.method, null, false);
			}
		}

		// A parameterless message.
		internal static void Send(Component c, string message)
		{
			Call(c, message, null, false);
		}

		internal static object Call(Component c, string message, object value, bool withValue)
		{
			MethodInfo m = Find(c.GetType(), message, value, withValue);
			if (m == null)
				return null;
			try
			{
				return m.Invoke(c, m.GetParameters().Length == 1 ? new object[] { value } : null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException.ToString());
				return null;
			}
		}

		// The method of that name taking the value (or nothing), on the class or a base class.
		internal static MethodInfo Find(Type type, string name, object value, bool withValue)
		{
			MethodInfo[] found;
			if (!methods.TryGetValue((type, name), out found))
			{
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
							list.Add(m);
				found = list.ToArray();
				methods[(type, name)] = found;
			}
			foreach (MethodInfo m in found)
			{
				ParameterInfo[] ps = m.GetParameters();
				if (withValue && ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
					return m;
			}
			foreach (MethodInfo m in found)
				if (m.GetParameters().Length == 0)
					return m;
			return null;
		}
	}
}
