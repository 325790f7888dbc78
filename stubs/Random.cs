// Stands in for the engine's random number source; setting seed makes a run repeatable.
namespace UnityEngine
{
	public static class Random
	{
		static int s = System.Environment.TickCount;
		static System.Random rng = new System.Random(s);
		public static int seed { get => s; set { s = value; rng = new System.Random(value); } }
		public static float value => (float)rng.NextDouble();
		public static int Range(int min, int max) => max > min ? rng.Next(min, max) : min;
		public static float Range(float min, float max) => min + (max - min) * value;
		public static Vector3 insideUnitSphere
		{
			get
			{
				Vector3 p;
				do p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (p.sqrMagnitude > 1);
				return p;
			}
		}
	}
}
