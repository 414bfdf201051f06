// Stand-in for UnityEngine.Projector (Unity 4 engine): a projector's range.
namespace UnityEngine
{
	public sealed class Projector : Behaviour
	{
		public float farClipPlane { get; set; } = 100f;
	}
}
