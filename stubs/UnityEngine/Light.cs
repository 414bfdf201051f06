// Stand-in for UnityEngine.Light (Unity 4 engine): a light component (nothing is lit here).
namespace UnityEngine
{
	public sealed class Light : Behaviour
	{
	}
}
