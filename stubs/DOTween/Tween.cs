// Stand-in for DOTween's DG.Tweening.Tween (Demigiant): something that plays over a duration,
// driven frame by frame in scaled time by a hidden runner object.
namespace DG.Tweening
{
	public abstract class Tween
	{
		internal abstract float Duration { get; }

		// Shows the state time seconds after the start (0..Duration).
		internal abstract void Goto(float time);
	}
}
