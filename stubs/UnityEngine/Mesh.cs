// Stand-in for UnityEngine.Mesh (Unity 4 engine): only the texture coordinates. Host entry: `new Mesh()`.
namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		Vector2[] m_Uv = new Vector2[0];

		// Copies in and out, as Unity does.
		public Vector2[] uv
		{
			get { return (Vector2[])m_Uv.Clone(); }
			set { m_Uv = (Vector2[])value.Clone(); }
		}
	}
}
