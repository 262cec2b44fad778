// Stand-in for the FractalNoise helper used by SmoothRandom; not the original class. A small
// deterministic 2D gradient noise summed over octaves as a hybrid multifractal.
using System;

public class FractalNoise
{
	private float[] exponents;
	private float lacunarity;
	private float octaves;

	public FractalNoise(float inH, float inLacunarity, float inOctaves)
	{
		lacunarity = inLacunarity;
		octaves = inOctaves;
		exponents = new float[(int)octaves + 1];
		float frequency = 1f;
		for (int i = 0; i < exponents.Length; i++) {
			exponents[i] = (float)Math.Pow(frequency, -inH);
			frequency *= lacunarity;
		}
	}

	/// <summary>
	/// Octave 0 sets the base; each further octave is weighted by the running result, so
	/// rough areas get rougher while smooth ones stay smooth.
	/// </summary>
	public float HybridMultifractal(float x, float y, float offset)
	{
		float result = (Noise(x, y) + offset) * exponents[0];
		float weight = result;
		x *= lacunarity;
		y *= lacunarity;
		int i;
		for (i = 1; i < (int)octaves; i++) {
			if (weight > 1f)
				weight = 1f;
			float signal = (Noise(x, y) + offset) * exponents[i];
			result += weight * signal;
			weight *= signal;
			x *= lacunarity;
			y *= lacunarity;
		}
		float remainder = octaves - (int)octaves;
		if (remainder != 0f)
			result += remainder * Noise(x, y) * exponents[i];
		return result;
	}

	// Gradient noise in about -1..1: a fixed pseudo-random unit gradient at each lattice point,
	// blended with a smooth step.
	private static float Noise(float x, float y)
	{
		int x0 = (int)Math.Floor(x);
		int y0 = (int)Math.Floor(y);
		float fx = x - x0;
		float fy = y - y0;
		float n00 = Dot(x0, y0, fx, fy);
		float n10 = Dot(x0 + 1, y0, fx - 1f, fy);
		float n01 = Dot(x0, y0 + 1, fx, fy - 1f);
		float n11 = Dot(x0 + 1, y0 + 1, fx - 1f, fy - 1f);
		float u = Fade(fx);
		float v = Fade(fy);
		float a = n00 + (n10 - n00) * u;
		float b = n01 + (n11 - n01) * u;
		return (a + (b - a) * v) * 1.41421356f;
	}

	private static float Dot(int ix, int iy, float dx, float dy)
	{
		uint h = unchecked((uint)ix * 374761393u + (uint)iy * 668265263u);
		h = unchecked((h ^ (h >> 13)) * 1274126177u);
		h ^= h >> 16;
		double angle = (h & 0xffff) / 65536.0 * 2.0 * Math.PI;
		return (float)(Math.Cos(angle) * dx + Math.Sin(angle) * dy);
	}

	private static float Fade(float t)
	{
		return t * t * t * (t * (t * 6f - 15f) + 10f);
	}
}
