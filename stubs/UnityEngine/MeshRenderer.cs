// Stand-in for UnityEngine.MeshRenderer (Unity 4 engine): a Renderer of a mesh.
namespace UnityEngine
{
	public class MeshRenderer : Renderer
	{
	}
}
