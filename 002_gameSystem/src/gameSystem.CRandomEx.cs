using System;

public partial class gameSystem
{
	//-------------------------------------------------------------------------
	//	乱数 (xorshift128): the same four seeds draw the same sequence, so a battle
	//	resumed from a save or run on every online member draws alike.
	//-------------------------------------------------------------------------
	public class CRandomEx
	{
		uint x, y, z, w;

		public CRandomEx() : this(123456789u, 362436069u, 521288629u, 88675123u) {}

		public CRandomEx(uint aX, uint aY, uint aZ, uint aW)
		{
			setData(aX, aY, aZ, aW);
		}

		public void setData(uint aX, uint aY, uint aZ, uint aW)
		{
			x = aX; y = aY; z = aZ; w = aW;
			// an all-zero state would draw only zeros
			if ((x | y | z | w) == 0) w = 88675123u;
		}

		public uint getRx() { return x; }
		public uint getRy() { return y; }
		public uint getRz() { return z; }
		public uint getRw() { return w; }

		public uint get()
		{
			uint t = x ^ (x << 11);
			x = y; y = z; z = w;
			w = (w ^ (w >> 19)) ^ (t ^ (t >> 8));
			return w;
		}

		// aMin <= n < aMax
		public int rangeInt(int aMin, int aMax)
		{
			if (aMax <= aMin) return aMin;
			return aMin + (int)(get() % (uint)(aMax - aMin));
		}

		// aMin <= n <= aMax
		public float rangeFloat(float aMin, float aMax)
		{
			return aMin + (aMax - aMin) * (get() / (float)uint.MaxValue);
		}
	}
}
