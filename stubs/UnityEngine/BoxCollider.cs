// Stand-in for UnityEngine.BoxCollider (Unity 4 engine): a box (center, size) in the object's space.
namespace UnityEngine
{
	public sealed class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = new Vector3(1, 1, 1);

		internal override Bounds WorldBounds()
		{
			return Bounds.OfBox(transform, center, size);
		}
	}
}
