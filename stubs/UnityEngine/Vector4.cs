// Stand-in for UnityEngine.Vector4 (Unity 4 engine): a shader vector property. The game only keeps
// 2D values in it (to and from Vector2), so only x and y are held.
namespace UnityEngine
{
	public struct Vector4
	{
		public float x, y;

		public static implicit operator Vector4(Vector2 v) { return new Vector4 { x = v.x, y = v.y }; }
		public static implicit operator Vector2(Vector4 v) { return new Vector2(v.x, v.y); }
	}
}
