// Stand-in for UnityEngine.SphereCollider (Unity 4 engine): a sphere (center, radius); its bounds
// are the enclosing axis-aligned box.
using System;

namespace UnityEngine
{
	public sealed class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;

		internal override Bounds WorldBounds()
		{
			Vector3 s = transform.lossyScale;
			float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			Bounds b = Bounds.OfBox(transform, center, new Vector3(0, 0, 0));
			return new Bounds(b.center, new Vector3(r, r, r));
		}
	}
}
