// Stand-in for UnityEngine.Physics (Unity 4 engine): raycasts against collider bounds (the nearest
// hit on an active object in the layer mask), and the fixed step that moves rigidbodies and
// reports their overlaps as trigger/collision messages.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Physics
	{
		// Overlapping pairs of the last step: triggers enter once, collisions enter then stay.
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		public static bool Raycast(Ray ray, float distance, int layerMask)
		{
			RaycastHit hit;
			return Raycast(ray.origin, ray.direction, out hit, distance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Vector3 dir = direction.normalized;
			float nearest = float.PositiveInfinity;
			foreach (Collider c in ActiveColliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0)
					continue;
				float d;
				// Each collider is tested by its axis-aligned world bounds, so spheres and rotated
				// boxes are hit at their box corners, while Unity tests the collider's real shape.
				if (c.WorldBounds().IntersectRay(origin, dir, out d) && d <= distance && d < nearest)
				{
					nearest = d;
					// Only the point is set, where Unity's hit also gives the collider, normal and
					// distance.
					hitInfo = new RaycastHit { point = origin + dir * d };
				}
			}
			return nearest < float.PositiveInfinity;
		}

		static List<Collider> ActiveColliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in EngineLoop.sceneObjects.ToArray())
			{
				if (go == null || !go.activeInHierarchy)
					continue;
				foreach (Collider c in go.GetComponents<Collider>())
					list.Add(c);
			}
			return list;
		}

		internal static void Simulate(float dt)
		{
			foreach (GameObject go in EngineLoop.sceneObjects.ToArray())
			{
				if (go == null || !go.activeInHierarchy)
					continue;
				Rigidbody body = go.GetComponent<Rigidbody>();
				if (body != null)
					body.Integrate(dt);
			}

			List<Collider> colliders = ActiveColliders();
			Rigidbody[] bodies = new Rigidbody[colliders.Count];
			Bounds[] bounds = new Bounds[colliders.Count];
			for (int i = 0; i < colliders.Count; i++)
			{
				bodies[i] = colliders[i].AttachedRigidbody();
				bounds[i] = colliders[i].WorldBounds();
			}

			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			List<(GameObject, string, object)> sends = new List<(GameObject, string, object)>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					if ((bodies[i] == null && bodies[j] == null) || bodies[i] == bodies[j] || !bounds[i].Intersects(bounds[j]))
						continue;
					Collider a = colliders[i], b = colliders[j];
					bool wasTouching = touching.Contains((a, b)) || touching.Contains((b, a));
					now.Add((a, b));
					// Only OnTriggerEnter is sent, while Unity also sends OnTriggerStay and
					// OnTriggerExit.
					if (a.isTrigger || b.isTrigger)
					{
						if (wasTouching)
							continue;
						if (bodies[i] != null) sends.Add((bodies[i].gameObject, "OnTriggerEnter", b));
						if (bodies[j] != null) sends.Add((bodies[j].gameObject, "OnTriggerEnter", a));
						continue;
					}
					// Overlapping bodies are not pushed apart and no OnCollisionExit is sent when
					// they separate, unlike Unity's solver and messages.
					string message = wasTouching ? "OnCollisionStay" : "OnCollisionEnter";
					if (bodies[i] != null) sends.Add((bodies[i].gameObject, message, Contact(bounds[i], bounds[j], bodies[i], b, bodies[j])));
					if (bodies[j] != null) sends.Add((bodies[j].gameObject, message, Contact(bounds[j], bounds[i], bodies[j], a, bodies[i])));
				}
			}
			touching = now;
			foreach ((GameObject target, string message, object arg) in sends)
				if (target != null)
					target.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}

		// The collision as the body of box `self` sees it: one contact in the middle of the overlap,
		// its normal along the axis of least penetration, pointing from the other box to this one.
		static Collision Contact(Bounds self, Bounds other, Rigidbody body, Collider otherCollider, Rigidbody otherBody)
		{
			Vector3 lo = Max(self.min, other.min), hi = Min(self.max, other.max);
			Vector3 depth = hi - lo;
			Vector3 away = self.center - other.center;
			Vector3 normal;
			if (depth.x <= depth.y && depth.x <= depth.z)
				normal = new Vector3(away.x < 0 ? -1 : 1, 0, 0);
			else if (depth.y <= depth.z)
				normal = new Vector3(0, away.y < 0 ? -1 : 1, 0);
			else
				normal = new Vector3(0, 0, away.z < 0 ? -1 : 1);
			Vector3 otherVelocity = otherBody != null ? otherBody.velocity : new Vector3(0, 0, 0);
			return new Collision
			{
				gameObject = otherBody != null ? otherBody.gameObject : otherCollider.gameObject,
				contacts = new ContactPoint[] { new ContactPoint { point = (lo + hi) * 0.5f, normal = normal } },
				relativeVelocity = body.velocity - otherVelocity
			};
		}

		static Vector3 Max(Vector3 a, Vector3 b) { return new Vector3(System.Math.Max(a.x, b.x), System.Math.Max(a.y, b.y), System.Math.Max(a.z, b.z)); }
		static Vector3 Min(Vector3 a, Vector3 b) { return new Vector3(System.Math.Min(a.x, b.x), System.Math.Min(a.y, b.y), System.Math.Min(a.z, b.z)); }
	}
}
