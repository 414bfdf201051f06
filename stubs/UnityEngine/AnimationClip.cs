// Stand-in for UnityEngine.AnimationClip (Unity 4 engine): a named clip with a length in seconds
// (no curves). Host entry: the constructor, for the clips the editor would import.
namespace UnityEngine
{
	public sealed class AnimationClip : Object
	{
		internal float length;

		public AnimationClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}
	}
}
