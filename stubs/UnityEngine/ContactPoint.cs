// Stand-in for UnityEngine.ContactPoint (Unity 4 engine): one contact of a collision.
namespace UnityEngine
{
	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
	}
}
