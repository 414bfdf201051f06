// Part of the UnityEngine stand-in (Unity 4 engine): the copying behind Object.Instantiate. A
// GameObject is copied with its children and components; references to objects inside the copied
// hierarchy are pointed at their copies. Like Unity's serializer, game scripts have their public
// fields copied; engine and plug-in stand-ins keep their state in private fields, so all of
// theirs are copied. Lists, arrays, dictionaries and [Serializable] classes are copied deeply.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	static class Cloner
	{
		static readonly Assembly engine = typeof(Object).Assembly;

		// map: original -> copy, for every object and component of the hierarchy (and filled in
		// for the caller when given).
		internal static GameObject CloneGameObject(GameObject original, Dictionary<object, object> map)
		{
			map = map ?? NewMap();
			List<Transform> all = original.transform.Subtree();
			foreach (Transform t in all)
			{
				GameObject src = t.gameObject;
				GameObject copy = new GameObject(src.name, true);
				copy.layer = src.layer;
				copy.tag = src.tag;
				copy.activeSelfFlag = src.activeSelfFlag;
				copy.isStatic = src.isStatic;
				Transform ct = copy.transform;
				ct.localPos = t.localPos;
				ct.localRot = t.localRot;
				ct.localScl = t.localScl;
				if (t != original.transform)
				{
					ct.parentT = (Transform)map[t.parentT];
					ct.parentT.children.Add(ct);
				}
				map[src] = copy;
				map[t] = ct;
				foreach (Component c in src.components)
					if (!(c is Transform) && !c.destroyed)
						map[c] = copy.AddRaw(c.GetType());
			}
			foreach (Transform t in all)
				foreach (Component c in t.gameObject.components)
					if (!(c is Transform) && !c.destroyed)
					{
						Behaviour b = c as Behaviour;
						if (b != null)
							((Behaviour)map[c]).enabledFlag = b.enabledFlag;
						CopyFields(c, map[c], map, c.GetType().Assembly == engine);
					}
			GameObject root = (GameObject)map[original];
			root.name = original.name + "(Clone)";
			root.transform.localPos = original.transform.position;
			root.transform.localRot = original.transform.rotation;
			root.SetAsset(false);
			EngineLoop.Refresh(root);
			return root;
		}

		internal static Dictionary<object, object> NewMap()
		{
			return new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
		}

		// Copies the fields declared below the engine's base classes.
		internal static void CopyFields(object from, object to, Dictionary<object, object> map, bool all)
		{
			for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || (!all && (!f.IsPublic || f.IsInitOnly) && t.Assembly != engine))
						continue;
					object value;
					if (Copy(f.GetValue(from), map, out value))
						f.SetValue(to, value);
				}
		}

		// False when the value is not something Unity would copy, such as a delegate (the copy keeps
		// its own).
		static bool Copy(object value, Dictionary<object, object> map, out object result)
		{
			result = value;
			if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
				return true;
			object mapped;
			if (map.TryGetValue(value, out mapped))
			{
				result = mapped;
				return true;
			}
			Type type = value.GetType();
			if (value is Delegate)
				return false;
			if (value is Object || value is Type || value is MemberInfo)
				return true;
			if (type.IsValueType)
				return true;
			if (value is Array array)
			{
				Array copy = (Array)array.Clone();
				map[value] = copy;
				for (int i = 0; i < copy.Length; i++)
				{
					object v;
					if (Copy(array.GetValue(i), map, out v))
						copy.SetValue(v, i);
				}
				result = copy;
				return true;
			}
			if (value is IList list && type.IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(type);
				map[value] = copy;
				foreach (object item in list)
				{
					object v;
					Copy(item, map, out v);
					copy.Add(v);
				}
				result = copy;
				return true;
			}
			if (value is IDictionary dict && type.IsGenericType)
			{
				IDictionary copy = (IDictionary)Activator.CreateInstance(type);
				map[value] = copy;
				foreach (DictionaryEntry e in dict)
				{
					object k, v;
					Copy(e.Key, map, out k);
					Copy(e.Value, map, out v);
					copy[k] = v;
				}
				result = copy;
				return true;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) || type.Assembly == engine)
			{
				object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
				map[value] = copy;
				CopyFields(value, copy, map, true);
				result = copy;
				return true;
			}
			return false;
		}
	}
}
