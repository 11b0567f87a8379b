// Stand-in for the Perlin and FractalNoise noise helpers: gradient noise in three dimensions and
// a hybrid multifractal built on it.
using UnityEngine;

public class Perlin
{
	readonly int[] m_Perm = new int[512];

	public Perlin()
	{
		System.Random random = new System.Random(0);
		for (int i = 0; i < 256; i++)
		{
			m_Perm[i] = i;
		}
		for (int i = 255; i > 0; i--)
		{
			int j = random.Next(i + 1);
			int t = m_Perm[i];
			m_Perm[i] = m_Perm[j];
			m_Perm[j] = t;
		}
		for (int i = 0; i < 256; i++)
		{
			m_Perm[i + 256] = m_Perm[i];
		}
	}

	static float Fade(float t) { return t * t * t * (t * (t * 6f - 15f) + 10f); }
	static float Lerp(float t, float a, float b) { return a + t * (b - a); }

	// The dot product of the offset with one of twelve edge directions picked by the hash.
	static float Grad(int hash, float x, float y, float z)
	{
		int h = hash & 15;
		float u = h < 8 ? x : y;
		float v = h < 4 ? y : (h == 12 || h == 14 ? x : z);
		return ((h & 1) == 0 ? u : -u) + ((h & 2) == 0 ? v : -v);
	}

	// Smooth noise, about -1 to 1, zero at whole-number points.
	public float Noise(float x, float y, float z)
	{
		int xi = Mathf.FloorToInt(x), yi = Mathf.FloorToInt(y), zi = Mathf.FloorToInt(z);
		x -= xi; y -= yi; z -= zi;
		xi &= 255; yi &= 255; zi &= 255;
		float u = Fade(x), v = Fade(y), w = Fade(z);
		int[] p = m_Perm;
		int a = p[xi] + yi, aa = p[a] + zi, ab = p[a + 1] + zi;
		int b = p[xi + 1] + yi, ba = p[b] + zi, bb = p[b + 1] + zi;
		return Lerp(w,
			Lerp(v, Lerp(u, Grad(p[aa], x, y, z), Grad(p[ba], x - 1, y, z)),
				Lerp(u, Grad(p[ab], x, y - 1, z), Grad(p[bb], x - 1, y - 1, z))),
			Lerp(v, Lerp(u, Grad(p[aa + 1], x, y, z - 1), Grad(p[ba + 1], x - 1, y, z - 1)),
				Lerp(u, Grad(p[ab + 1], x, y - 1, z - 1), Grad(p[bb + 1], x - 1, y - 1, z - 1))));
	}
}

// Octaves of noise, each lacunarity times finer and weighted by lacunarity^(-i*h); in the hybrid
// form each octave is scaled by the ones before it, so rough areas grow rougher.
public class FractalNoise
{
	readonly Perlin m_Noise = new Perlin();
	readonly float m_Lacunarity;
	readonly float m_Octaves;
	readonly float[] m_Exponent;

	public FractalNoise(float inH, float inLacunarity, float inOctaves)
	{
		m_Lacunarity = inLacunarity;
		m_Octaves = inOctaves;
		m_Exponent = new float[(int)inOctaves + 1];
		for (int i = 0; i < m_Exponent.Length; i++)
		{
			m_Exponent[i] = Mathf.Pow(inLacunarity, -i * inH);
		}
	}

	public float HybridMultifractal(float x, float y, float offset)
	{
		float result = (m_Noise.Noise(x, y, 0f) + offset) * m_Exponent[0];
		float weight = result;
		x *= m_Lacunarity;
		y *= m_Lacunarity;
		int i = 1;
		for (; i < (int)m_Octaves; i++)
		{
			weight = Mathf.Min(weight, 1f);
			float signal = (m_Noise.Noise(x, y, 0f) + offset) * m_Exponent[i];
			result += weight * signal;
			weight *= signal;
			x *= m_Lacunarity;
			y *= m_Lacunarity;
		}
		float remainder = m_Octaves - (int)m_Octaves;
		if (remainder > 0f)
		{
			result += remainder * m_Noise.Noise(x, y, 0f) * m_Exponent[i];
		}
		return result;
	}
}
