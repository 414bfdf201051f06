// Stand-in for UnityEngine.Renderer (Unity 4 engine): holds the material and render flags; its
// bounds are the transform's unit box in world space (there are no meshes to measure).
using System;

namespace UnityEngine
{
	public class Renderer : Component
	{
		// Host entry (set): the material given in the inspector.
		public Material sharedMaterial { get; set; }
		public bool castShadows { get; set; } = true;
		public bool receiveShadows { get; set; } = true;
		public bool useLightProbes { get; set; }

		[NonSerialized] Material instance;

		// The renderer's own copy of the shared material, made on first use; it then is the
		// shared material too.
		public Material material
		{
			get
			{
				if (sharedMaterial != null && !ReferenceEquals(instance, sharedMaterial))
				{
					instance = new Material(sharedMaterial);
					instance.name = sharedMaterial.name + " (Instance)";
					sharedMaterial = instance;
				}
				return sharedMaterial;
			}
		}

		public Bounds bounds
		{
			get { return Bounds.OfBox(transform, new Vector3(0, 0, 0), new Vector3(1, 1, 1)); }
		}
	}
}
