// Stand-in for UnityEngine.Random (Unity 4 engine): a seedable random source.
namespace UnityEngine
{
	public sealed class Random
	{
		static int currentSeed = 1;
		static System.Random rng = new System.Random(1);

		public static int seed
		{
			get { return currentSeed; }
			set { currentSeed = value; rng = new System.Random(value); }
		}

		// 0 to 1, both ends included.
		public static float value { get { return rng.Next(0x1000001) / (float)0x1000000; } }

		public static Vector3 insideUnitSphere
		{
			get
			{
				Vector3 v;
				do
					v = new Vector3(value * 2 - 1, value * 2 - 1, value * 2 - 1);
				while (v.sqrMagnitude > 1);
				return v;
			}
		}

		// max is excluded (as for Unity's int Range); an empty range gives min.
		public static int Range(int min, int max)
		{
			return max > min ? rng.Next(min, max) : min;
		}
	}
}
