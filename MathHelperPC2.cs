/*
 * Integer wrapping into an inclusive range, double clamping, and a random lerp biased by an
 * exponent.
 */
using UnityEngine;

public static class MathHelperPC2
{
	public static int wrap(int value, int min, int max)
	{
		// wrap(-1, 0, 9): range 10, so value becomes 9 and the result is 9.
		int range_size = max - min + 1;

		if (value < min)
		{
			value += range_size * ((min - value) / range_size + 1);
		}

		return min + (value - min) % range_size;
	}

	public static double clamp(double value, double min, double max)
	{
		if (value < min)
		{
			return min;
		}

		if (value > max)
		{
			return max;
		}

		return value;
	}

	public static float random_biased_lerp (float from, float to, float power)
	{
		// A power above 1 shrinks Random.value^power, so results lean toward to.
		return Mathf.Lerp(from, to, 1 - Mathf.Pow(UnityEngine.Random.value, power));
	}
}
