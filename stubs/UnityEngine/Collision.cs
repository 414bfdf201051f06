// Stand-in for UnityEngine.Collision (Unity 4 engine): what OnCollisionEnter/Stay receive.
namespace UnityEngine
{
	public class Collision
	{
		// The other side: its rigidbody's object if it has one, else its collider's object.
		public GameObject gameObject { get; internal set; }
		public ContactPoint[] contacts { get; internal set; }
		public Vector3 relativeVelocity { get; internal set; }
	}
}
