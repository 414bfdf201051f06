// Stand-in for UnityEngine.AnimationState (Unity 4 engine): the play head of one clip on an Animation.
namespace UnityEngine
{
	public sealed class AnimationState
	{
		internal readonly AnimationClip clip;
		internal bool playing;

		internal AnimationState(AnimationClip clip)
		{
			this.clip = clip;
		}

		public float speed { get; set; } = 1f;
		public float time { get; set; }
		public float length { get { return clip.length; } }
	}
}
