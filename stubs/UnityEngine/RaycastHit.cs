// Stand-in for UnityEngine.RaycastHit (Unity 4 engine): what Physics.Raycast found.
namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }
	}
}
