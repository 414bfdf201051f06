// Stand-in for UnityEngine.StaticBatchingUtility (Unity 4 engine): combining meshes for drawing;
// here it marks the root and everything below it static.
namespace UnityEngine
{
	public sealed class StaticBatchingUtility
	{
		public static void Combine(GameObject staticBatchRoot)
		{
			foreach (Transform t in staticBatchRoot.transform.Subtree())
				t.gameObject.isStatic = true;
		}
	}
}
