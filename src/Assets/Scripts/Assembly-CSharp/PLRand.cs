/*
 * Deterministic pseudo-random generator with two 32-bit state words, seeded from an int or from
 * characters sampled out of a string, so the same seed gives the same sequence. Every public draw
 * goes through NextInternal, which advances both words and combines them, and the int, float,
 * double and vector helpers scale that value into a range.
 */
using UnityEngine;

public class PLRand
{
	public PLRand(int Seed)
	{
		this.Init(Seed);
	}

	/// <summary>
	/// The seed is the string length plus sixteen characters taken at fixed positions modulo the
	/// length, so the string must not be empty. For a one-character string every sample is that
	/// character, giving a seed of 1 plus sixteen times its code.
	/// </summary>
	public PLRand(string inString)
	{
		int seedSum = 0;
		int[] samples = new int[17];
		samples[0] = inString.Length;
		samples[1] = (int)inString[98447 % inString.Length];
		samples[2] = (int)inString[6400 % inString.Length];
		samples[3] = (int)inString[45445 % inString.Length];
		samples[4] = (int)inString[9144 % inString.Length];
		samples[5] = (int)inString[57941 % inString.Length];
		samples[6] = (int)inString[12845 % inString.Length];
		samples[7] = (int)inString[18944 % inString.Length];
		samples[8] = (int)inString[25464 % inString.Length];
		samples[9] = (int)inString[24488 % inString.Length];
		samples[10] = (int)inString[5665 % inString.Length];
		samples[11] = (int)inString[1880 % inString.Length];
		samples[12] = (int)inString[1776 % inString.Length];
		samples[13] = (int)inString[5999 % inString.Length];
		samples[14] = (int)inString[6216 % inString.Length];
		samples[15] = (int)inString[9750 % inString.Length];
		samples[16] = (int)inString[15944 % inString.Length];
		for (int i = 0; i < samples.Length; i++)
		{
			seedSum += samples[i];
		}
		this.Init(seedSum);
	}

	/// <summary>
	/// Reduces the seed to small starting values; seed 0 gives m_w = 5111 and m_z = (0 + 5111) %
	/// 18000 = 5111. A zero state is replaced because it would stay zero forever, then three or
	/// four outputs are discarded depending on how the first two compare.
	/// </summary>
	private void Init(int Seed)
	{
		this.m_w = (uint)((long)(Seed + 5111) % 690000L);
		this.m_z = (uint)((long)(Seed + (long)((ulong)this.m_w)) % 18000L);
		if (this.m_w == 0u || this.m_w == 1179647999u)
		{
			this.m_w = 1200u;
		}
		if (this.m_z == 0u || this.m_z == 2422800383u)
		{
			this.m_z = 1800u;
		}
		if (this.NextInternal() < this.NextInternal())
		{
			this.NextInternal();
			this.NextInternal();
			return;
		}
		this.NextInternal();
	}

	/// <summary>
	/// Each word multiplies its low 16 bits by a constant and adds its old high 16 bits as a carry.
	/// The output is m_z's low half shifted up plus m_w, with uint arithmetic wrapping.
	/// </summary>
	private uint NextInternal()
	{
		this.m_z = 36969u * (this.m_z & 65535u) + (this.m_z >> 16);
		this.m_w = 18000u * (this.m_w & 65535u) + (this.m_w >> 16);
		return (this.m_z << 16) + this.m_w;
	}

	public int Next()
	{
		return this.Next(0, 2147483647);
	}

	public int Next(int maxValue)
	{
		return this.Next(0, maxValue);
	}

	/// <summary>
	/// The result falls in [minValue, maxValue); for example, Next(5, 10) with an internal value of
	/// 12 gives 12 % 5 + 5 = 7.
	/// </summary>
	public int Next(int minValue, int maxValue)
	{
		return Mathf.Clamp((int)((long)((ulong)this.NextInternal()) % (long)(maxValue - minValue)) + minValue, minValue, maxValue);
	}

	public float Next(float minValue, float maxValue)
	{
		return Mathf.Clamp(this.NextFloat() * (maxValue - minValue) + minValue, minValue, maxValue);
	}

	/// <summary>
	/// Next() tops out at 2147483646 and the divisor is about 2^31, so the result lies between 0
	/// and 1.
	/// </summary>
	public float NextFloat()
	{
		return (float)this.Next() / 2.1474836E+09f;
	}

	/// <summary>
	/// Three draws give a point in the cube from -1 to 1 on each axis, which is then scaled to unit
	/// length.
	/// </summary>
	public Vector3 OnUnitSphere()
	{
		Vector3 vector = new Vector3(this.NextFloat() * 2f - 1f, this.NextFloat() * 2f - 1f, this.NextFloat() * 2f - 1f);
		return vector.normalized;
	}

	public double NextDouble()
	{
		return (double)this.Next() / 2147483647.0;
	}

	private uint m_w;

	private uint m_z;
}
