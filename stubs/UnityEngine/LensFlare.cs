// Stand-in for UnityEngine.LensFlare (Unity 4 engine): which flare to draw and how bright.
namespace UnityEngine
{
	public sealed class LensFlare : Behaviour
	{
		public float brightness { get; set; } = 1f;
		public Flare flare { get; set; }
	}
}
