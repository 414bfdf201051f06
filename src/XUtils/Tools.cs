/*
 * Static helpers for comparing floats and signs, parenting newly instantiated UI prefabs, and
 * swapping ints.
 */
using UnityEngine;

namespace XUtils
{
    public static class Tools
    {
        public static bool FloatEqual(float l, float r, float inacc = 0.0001f)
        {
            // The comparison is strict, so a difference exactly equal to inacc gives false; with
            // the default, 1.0 and 1.00005 are equal.
            return Mathf.Abs(l - r) < inacc;
        }

        public static bool FloatFlagEqual(float l, float r)
        {
			// Zero matches no sign, so (0, 0) and (0, 1) both return false.
			return l > 0 && r > 0 || l < 0 && r < 0;
        }

        public static GameObject InstantiateUI(Object prefab, Transform parent)
        {
            // The prefab must be a GameObject: otherwise the cast yields null and the next line
            // throws.
            GameObject obj = Object.Instantiate(prefab) as GameObject;
            obj.transform.parent = parent;
            obj.transform.position = Vector3.zero;
            obj.transform.rotation = Quaternion.identity;

            // The reset is local, after parenting, so the object sits at the parent's origin with
            // no rotation and unit scale.
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localEulerAngles = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            return obj;
        }

        public static GameObject InstantiateUI(Object prefab, Transform parent, Vector3 localPos)
        {
            GameObject obj = Object.Instantiate(prefab) as GameObject;
            obj.transform.parent = parent;
            obj.transform.position = Vector3.zero;
            obj.transform.rotation = Quaternion.identity;

            obj.transform.localPosition = Vector3.zero;
            obj.transform.localEulerAngles = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            // This replaces the zero position set above.
            obj.transform.localPosition = localPos;
            return obj;
        }

		public static void Swap(ref int p1, ref int p2)
		{
			int p = p1;
			p1 = p2;
			p2 = p;
		}
    }
}
