// Stand-in for UnityEngine.Rigidbody (Unity 4 engine): a body whose velocity and angular
// velocity move its transform each fixed step (no gravity, no solver; see Physics).
using System;

namespace UnityEngine
{
	public sealed class Rigidbody : Component
	{
		// Set by the host as in the inspector (Unity's default is 1).
		public float mass = 1f;

		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public Vector3 centerOfMass { get; set; }

		[NonSerialized] Vector3 force;

		public Vector3 position { set { transform.position = value; } }
		public Quaternion rotation { set { transform.rotation = value; } }

		// A force for the next fixed step. The body has no shape here, so no inertia tensor: the
		// force moves it; the turn its lever arm would give is not modelled.
		public void AddForceAtPosition(Vector3 force, Vector3 position)
		{
			this.force = this.force + force;
		}

		internal void Integrate(float dt)
		{
			velocity = velocity + force * (dt / mass);
			force = new Vector3(0, 0, 0);
			velocity = velocity * Math.Max(0f, 1f - drag * dt);
			angularVelocity = angularVelocity * Math.Max(0f, 1f - angularDrag * dt);
			transform.position = transform.position + velocity * dt;
			float w = angularVelocity.magnitude;
			if (w > 0)
				transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity / w) * transform.rotation;
		}
	}
}
