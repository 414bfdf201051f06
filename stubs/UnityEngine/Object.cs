// Stand-in for UnityEngine.Object (Unity 4 engine): the base of everything the engine owns.
// A destroyed object compares equal to null and is false as a bool, as in Unity.
namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName = "";

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName() { return objectName; }
		internal virtual void SetName(string value) { objectName = value; }

		static bool IsNull(Object o)
		{
			return (object)o == null || o.destroyed;
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b))
				return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return other is Object o ? this == o : other == null && IsNull(this);
		}

		public override int GetHashCode()
		{
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}

		// A GameObject is copied with its children and components (references inside the copied
		// hierarchy point to the copies); a component copies its whole object and gives back the
		// copy's matching component; other objects (materials...) are copied field by field.
		public static Object Instantiate(Object original)
		{
			if (original is GameObject go)
				return Cloner.CloneGameObject(go, null);
			if (original is Component c)
			{
				System.Collections.Generic.Dictionary<object, object> map = Cloner.NewMap();
				Cloner.CloneGameObject(c.gameObject, map);
				return (Object)map[c];
			}
			Object copy = (Object)original.MemberwiseClone();
			Cloner.CopyFields(original, copy, Cloner.NewMap(), true);
			copy.name = original.name + "(Clone)";
			return copy;
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		// Destroyed at the end of the frame in which `t` seconds of game time have passed.
		public static void Destroy(Object obj, float t)
		{
			if (!IsNull(obj))
				EngineLoop.ScheduleDestroy(obj, Time.time + t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (IsNull(obj))
				return;
			if (obj is GameObject go)
				go.DestroyNow();
			else if (obj is Component c)
				c.DestroyNow();
			else
				obj.destroyed = true;
		}

		// Scenes are not loaded here, so nothing is ever unloaded: there is nothing to keep.
		public static void DontDestroyOnLoad(Object target)
		{
		}
	}
}
