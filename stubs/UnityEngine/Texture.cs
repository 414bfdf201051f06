// Stand-in for UnityEngine.Texture (Unity 4 engine): base of texture assets.
namespace UnityEngine
{
	public class Texture : Object
	{
	}
}
