// Stand-in for DOTween's DG.Tweening.DOTween (Demigiant): makes sequences, which start playing at
// once.
namespace DG.Tweening
{
	public class DOTween
	{
		public static Sequence Sequence()
		{
			Sequence sequence = new Sequence();
			TweenRunner.Play(sequence);
			return sequence;
		}
	}
}
