// Stand-in for UnityEngine.Flare (Unity 4 engine): a lens flare asset.
namespace UnityEngine
{
	public sealed class Flare : Object
	{
	}
}
