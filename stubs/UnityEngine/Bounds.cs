// Stand-in for UnityEngine.Bounds (Unity 4 engine): an axis-aligned box in world space.
using System;

namespace UnityEngine
{
	public struct Bounds
	{
		internal Vector3 center;
		Vector3 m_Extents;

		internal Bounds(Vector3 center, Vector3 extents)
		{
			this.center = center;
			m_Extents = extents;
		}

		public Vector3 extents { get { return m_Extents; } }

		internal Vector3 min { get { return center - m_Extents; } }
		internal Vector3 max { get { return center + m_Extents; } }

		// The world box around a local box (center, size) of a transform: scaled by the lossy
		// scale, turned by the world rotation, then enclosed on the world axes.
		internal static Bounds OfBox(Transform t, Vector3 localCenter, Vector3 size)
		{
			Vector3 s = t.lossyScale;
			Quaternion r = t.rotation;
			Vector3 c = t.position + r * new Vector3(localCenter.x * s.x, localCenter.y * s.y, localCenter.z * s.z);
			Vector3 ax = r * new Vector3(size.x * s.x * 0.5f, 0, 0);
			Vector3 ay = r * new Vector3(0, size.y * s.y * 0.5f, 0);
			Vector3 az = r * new Vector3(0, 0, size.z * s.z * 0.5f);
			return new Bounds(c, new Vector3(
				Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
				Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
				Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z)));
		}

		internal bool Intersects(Bounds o)
		{
			Vector3 a0 = min, a1 = max, b0 = o.min, b1 = o.max;
			return a0.x <= b1.x && b0.x <= a1.x && a0.y <= b1.y && b0.y <= a1.y && a0.z <= b1.z && b0.z <= a1.z;
		}

		// Slab test. A ray starting inside the box does not hit it (as in Unity). Gives the
		// distance along the unit direction.
		internal bool IntersectRay(Vector3 origin, Vector3 dir, out float distance)
		{
			float[] o = { origin.x, origin.y, origin.z }, d = { dir.x, dir.y, dir.z };
			float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			distance = 0;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-8f)
				{
					if (o[i] < lo[i] || o[i] > hi[i]) return false;
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				if (t1 > t2) { float tt = t1; t1 = t2; t2 = tt; }
				if (t1 > tmin) tmin = t1;
				if (t2 < tmax) tmax = t2;
			}
			if (tmin > tmax || tmin < 0) return false;
			distance = tmin;
			return true;
		}
	}
}
