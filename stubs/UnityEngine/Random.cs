// Stand-in for the Unity engine: Random, seedable so runs are repeatable.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random _random = new System.Random();

		public static void InitState(int seed)
		{
			_random = new System.Random(seed);
		}

		/// <summary>
		/// This value never reaches 1, though Unity's can; so float Range never returns max.
		/// </summary>
		public static float value { get { return (float)_random.NextDouble(); } }

		public static int Range(int min, int max)
		{
			return max > min ? _random.Next(min, max) : min;
		}

		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				Vector3 v;
				do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while(v.sqrMagnitude > 1 || v.sqrMagnitude < 1e-4f);
				return v.normalized;
			}
		}

		public static Vector3 insideUnitSphere { get { return onUnitSphere * (float)System.Math.Pow(value, 1.0 / 3); } }
	}
}
