// Stand-in for UnityEngine.Component (Unity 4 engine): something attached to a GameObject, with
// the Unity 4 shortcut properties. Its lifecycle state is kept here for EngineLoop.
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, onEnabledCalled, started, dying;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }

		internal override string GetName() { return go != null ? go.name : base.GetName(); }
		internal override void SetName(string value) { if (go != null) go.name = value; else base.SetName(value); }

		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component { return go.GetComponentsInChildren<T>(includeInactive); }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }

		// Enabled as far as messages go: Behaviours by their flag, other components always.
		internal virtual bool IsEnabled() { return true; }

		internal bool Receives() { return !dying && !destroyed && go.Live && IsEnabled(); }

		// OnDisable, OnDestroy, then gone from its object.
		internal void DestroyNow()
		{
			if (this is Transform)
			{
				Debug.LogError("Destroying the Transform of " + go.name + " is not allowed; destroy its GameObject");
				return;
			}
			dying = true;
			EngineLoop.Refresh(this);
			if (awoken && !go.isAsset)
				EngineLoop.Send(this, "OnDestroy");
			go.components.Remove(this);
			destroyed = true;
			EngineLoop.Forget(this);
		}
	}
}
