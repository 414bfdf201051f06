// Stand-in for DOTween's DG.Tweening.TweenSettingsExtensions (Demigiant): building a sequence. An
// appended tween stops playing on its own and plays in its turn in the sequence.
namespace DG.Tweening
{
	public static class TweenSettingsExtensions
	{
		public static Sequence Append(this Sequence s, Tween t)
		{
			TweenRunner.Stop(t);
			s.Add(t);
			return s;
		}

		public static Sequence AppendInterval(this Sequence s, float interval)
		{
			s.AddInterval(interval);
			return s;
		}
	}
}
