// Stand-in for UnityEngine.Keyframe (Unity 4 engine): one key of an AnimationCurve (host entry:
// the editor's curve keys).
namespace UnityEngine
{
	public struct Keyframe
	{
		public float time;
		public float value;

		public Keyframe(float time, float value)
		{
			this.time = time;
			this.value = value;
		}
	}
}
