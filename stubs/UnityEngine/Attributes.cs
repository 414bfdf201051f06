// Stand-ins for UnityEngine's script attributes (Unity 4 engine): RequireComponent (honoured by
// GameObject.AddComponent), ExecuteInEditMode and HideInInspector (editor-only, nothing to do).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public readonly Type requiredComponent;

		public RequireComponent(Type requiredComponent)
		{
			this.requiredComponent = requiredComponent;
		}
	}

	public sealed class ExecuteInEditMode : Attribute { }

	public sealed class HideInInspector : Attribute { }
}
