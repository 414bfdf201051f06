// Stand-in for UnityEngine.Cubemap (Unity 4 engine): a cube texture asset.
namespace UnityEngine
{
	public sealed class Cubemap : Texture
	{
	}
}
