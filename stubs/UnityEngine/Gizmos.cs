// Stand-in for UnityEngine.Gizmos (Unity 4 engine): editor scene-view drawing. There is no scene
// view here, so lines are not drawn anywhere; the colour is kept.
namespace UnityEngine
{
	public sealed class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		public static void DrawLine(Vector3 from, Vector3 to) { }
	}
}
