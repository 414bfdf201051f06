// Stand-in for UnityEngine.Collider (Unity 4 engine): a collision shape with world bounds.
namespace UnityEngine
{
	public abstract class Collider : Component
	{
		public bool isTrigger { get; set; }

		internal abstract Bounds WorldBounds();

		// The rigidbody the collider moves with: on its own object or the nearest parent.
		internal Rigidbody AttachedRigidbody()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				Rigidbody body = t.gameObject.GetComponent<Rigidbody>();
				if (body != null) return body;
			}
			return null;
		}
	}
}
