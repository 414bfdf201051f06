// Stand-in for UnityEngine.MeshFilter (Unity 4 engine): holds the mesh; `mesh` gives the filter's
// own copy of the shared mesh.
using System;

namespace UnityEngine
{
	public sealed class MeshFilter : Component
	{
		// Host entry: the mesh given in the inspector.
		public Mesh sharedMesh { get; set; }

		[NonSerialized] Mesh instance;

		public Mesh mesh
		{
			get
			{
				if (instance == null)
				{
					instance = new Mesh();
					if (sharedMesh != null)
					{
						instance.name = sharedMesh.name + " Instance";
						instance.uv = sharedMesh.uv;
					}
					sharedMesh = instance;
				}
				return instance;
			}
		}
	}
}
