// Stand-in for UnityEngine.GameObject (Unity 4 engine): a named, tagged, layered object in the
// scene with a Transform and components; activation runs the components' lifecycle messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true, isAsset, dying, isStatic;
		Transform trans;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, false) { }

		// An asset (prefab) is not in the scene: no messages, not found, not stepped.
		internal GameObject(string name, bool asset)
		{
			this.name = name;
			isAsset = asset;
			trans = new Transform();
			trans.go = this;
			components.Add(trans);
			if (!asset)
				EngineLoop.sceneObjects.Add(this);
		}

		public Transform transform { get { return trans; } }
		public int layer { get; set; }
		public string tag { get; set; } = "Untagged";

		public bool activeSelf { get { return activeSelfFlag; } }

		public bool activeInHierarchy
		{
			get { return activeSelfFlag && (trans.parent == null || trans.parent.gameObject.activeInHierarchy); }
		}

		// Unity 4's obsolete `active`: read as activeInHierarchy.
		public bool active { get { return activeInHierarchy; } }

		// Receives messages: a live scene object, active in the hierarchy.
		internal bool Live { get { return !isAsset && !dying && !destroyed && activeInHierarchy; } }

		public void SetActive(bool value)
		{
			if (activeSelfFlag == value)
				return;
			activeSelfFlag = value;
			EngineLoop.Refresh(this);
		}

		public void SetActiveRecursively(bool state)
		{
			foreach (Transform t in trans.Subtree())
				t.gameObject.activeSelfFlag = state;
			EngineLoop.Refresh(this);
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		internal Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed)
					return c;
			return null;
		}

		public T[] GetComponents<T>() where T : Component
		{
			List<T> list = new List<T>();
			foreach (Component c in components)
				if (c is T t && !c.destroyed)
					list.Add(t);
			return list.ToArray();
		}

		// Like Unity, components on inactive objects are left out unless asked for.
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
		{
			List<T> list = new List<T>();
			foreach (Transform t in trans.Subtree())
				if (includeInactive || t.gameObject.activeInHierarchy)
					list.AddRange(t.gameObject.GetComponents<T>());
			return list.ToArray();
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		// Components named by [RequireComponent] are added first; on a live object the new
		// component gets Awake then OnEnable.
		internal Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.requiredComponent) == null)
				{
					if (r.requiredComponent.IsAbstract)
						Debug.LogError("Cannot add the abstract " + r.requiredComponent.Name + " required by " + type.Name);
					else
						AddComponent(r.requiredComponent);
				}
			Component c = AddRaw(type);
			EngineLoop.Refresh(c);
			return c;
		}

		internal Component AddRaw(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			return c;
		}

		// Sent to every component of this object (disabled ones too, as in Unity), when active.
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			if (Live)
				foreach (Component c in components.ToArray())
					if (!c.destroyed && EngineLoop.Find(c.GetType(), methodName, value, true) != null)
					{
						received = true;
						EngineLoop.Call(c, methodName, value, true);
					}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// A name finds the first active object so named; a path "a/b/c" goes down from an object
		// named a (from a root object when it starts with '/').
		public static GameObject Find(string name)
		{
			bool rooted = name.StartsWith("/");
			string[] parts = name.TrimStart('/').Split(new char[] { '/' }, 2);
			foreach (GameObject go in EngineLoop.sceneObjects.ToArray())
			{
				if (go.name != parts[0] || !go.activeInHierarchy || (rooted && go.trans.parent != null))
					continue;
				if (parts.Length == 1)
					return go;
				Transform t = go.trans.Find(parts[1]);
				if (t != null && t.gameObject.activeInHierarchy)
					return t.gameObject;
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in EngineLoop.sceneObjects)
				if (go.tag == tag && go.activeInHierarchy)
					list.Add(go);
			return list.ToArray();
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }

		// Moves the hierarchy in or out of the scene (parented under a prefab or out of one).
		internal void SetAsset(bool asset)
		{
			foreach (Transform t in trans.Subtree())
			{
				GameObject g = t.gameObject;
				if (g.isAsset == asset)
					continue;
				g.isAsset = asset;
				if (asset)
					EngineLoop.sceneObjects.Remove(g);
				else
					EngineLoop.sceneObjects.Add(g);
			}
		}

		// OnDisable and OnDestroy for the whole hierarchy, then it leaves the scene.
		internal void DestroyNow()
		{
			List<Transform> all = trans.Subtree();
			foreach (Transform t in all)
				t.gameObject.dying = true;
			EngineLoop.Refresh(this);
			foreach (Transform t in all)
				foreach (Component c in t.gameObject.components.ToArray())
					if (c.awoken && !t.gameObject.isAsset)
						EngineLoop.Send(c, "OnDestroy");
			if (trans.parent != null)
				trans.parent.children.Remove(trans);
			trans.parentT = null;
			foreach (Transform t in all)
			{
				GameObject g = t.gameObject;
				g.destroyed = true;
				EngineLoop.sceneObjects.Remove(g);
				foreach (Component c in g.components)
				{
					c.destroyed = true;
					EngineLoop.Forget(c);
				}
			}
		}
	}
}
