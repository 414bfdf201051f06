// Stand-in for UnityEngine.TrailRenderer (Unity 4 engine): a Renderer with the trail's length in time.
namespace UnityEngine
{
	public sealed class TrailRenderer : Renderer
	{
		public float time { get; set; } = 5f;
	}
}
