// Stand-in for UnityEngine.WaitForSeconds (Unity 4 engine): yielded by a coroutine to pause it for
// a span of game (scaled) time.
namespace UnityEngine
{
	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}
}
