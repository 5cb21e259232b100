namespace com.quanera.tools
{
	public class Utils
	{
		/// <summary>
		/// An index picked in proportion to its weight, e.g. {3,1} gives 0 three times in four.
		/// </summary>
		public static int rollWeight(int[] weights)
		{
			int total = 0;
			for (int i = 0; i < weights.Length; i++)
			{
				total += weights[i];
			}
			int roll = UnityEngine.Random.Range(0, total);
			for (int i = 0; i < weights.Length; i++)
			{
				if (roll < weights[i])
				{
					return i;
				}
				roll -= weights[i];
			}
			return -1;
		}

		/// <summary>
		/// True with the given chance, 0 never and 1 or more always.
		/// </summary>
		public static bool roll(float chance)
		{
			return UnityEngine.Random.Range(0f, 1f) < chance;
		}
	}
}
