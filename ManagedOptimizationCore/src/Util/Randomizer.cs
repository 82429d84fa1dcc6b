/*
 * Produces pseudo-random numbers from an additive lagged generator over a 55-word ring, which is
 * seeded by a linear congruential step. Each locking method takes the instance lock and delegates
 * to its Unsynchronized twin. Every draw ends in NextUnsignedUnsynchronized, which updates the
 * ring in place. Range helpers redraw values past the largest multiple of the range to avoid bias.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Synoro.Util
{
	public sealed class Randomizer
	{
		private uint[] mCyclicBuffer;
		private int mPos0, mPos1, mPos2;

		/// <summary>
		/// This is a shared seed counter. The parameterless constructor increments it atomically,
		/// so instances created together still get distinct seeds.
		/// </summary>
		private static int mGlobalSeed = (DateTime.Now.Second * 1000) + DateTime.Now.Millisecond;

		public Randomizer()
		{
			var c = Interlocked.Increment(ref mGlobalSeed);
			FillCyclicBuffer((uint)(c));
		}

		public Randomizer(uint seed)
		{
			FillCyclicBuffer(seed);
		}

		public static void SetGlobalSeed(int seed)
		{
			mGlobalSeed = seed;
		}

		public uint NextUnsigned()
		{
			lock (this)
				return NextUnsignedUnsynchronized();
		}

		public uint NextUnsignedUnsynchronized()
		{
			if (++mPos0 >= 55)
				mPos0 = 0;
			if (++mPos1 >= 55)
				mPos1 = 0;
			if (++mPos2 >= 55)
				mPos2 = 0;
			// Adds with uint wraparound. After seeding, the first call moves the positions to 1,
			// 31 and 0, so slot 1 becomes slot 31 plus slot 0.
			return mCyclicBuffer[mPos0] = mCyclicBuffer[mPos1] + mCyclicBuffer[mPos2];
		}

		public int Next()
		{
			lock (this)
				return NextUnsynchronized();
		}

		public int NextUnsynchronized()
		{
			return NextUnsynchronized(0, int.MaxValue);
		}

		public int Next(int maxValue)
		{
			lock (this)
				return NextUnsynchronized(maxValue);
		}

		public int NextUnsynchronized(int maxValue)
		{
			return NextUnsynchronized(0, maxValue);
		}

		public int Next(int min, int max)
		{
			lock (this)
				return NextUnsynchronized(min, max);
		}

		public int NextUnsynchronized(int min, int max)
		{
			if (min == max)
				return min;
			uint rawCount = 0x80000000u;
			var range = (uint)(max - min);
			// Example: min 0 and max 10 give maxRawSmall 214748364 and maxRawRange 2147483640. Raw
			// values of 2147483640 and above are redrawn, so raw / 214748364 lies in 0..9 and max
			// is exclusive.
			var maxRawSmall = rawCount / range;
			var maxRawRange = maxRawSmall * range;
			uint raw;
			do {
				raw = NextUnsignedUnsynchronized() & 0x7fffffff;
			} while (raw >= maxRawRange);
			return (int)(raw / maxRawSmall) + min;
		}

		public int RandomRange(int min, int max)
		{
			lock (this)
				return RandomRangeUnsynchronized(min, max);
		}

		public int RandomRangeUnsynchronized(int min, int max)
		{
			uint rawCount = 0x80000000u;
			// The extra one makes max inclusive here, unlike in NextUnsynchronized.
			var range = (uint)(max - min + 1);
			var maxRawSmall = rawCount / range;
			var maxRawRange = maxRawSmall * range;
			uint raw;
			do {
				raw = NextUnsignedUnsynchronized() & 0x7fffffff;
			} while (raw >= maxRawRange);
			return (int)(raw / maxRawSmall) + min;
		}

		public double NextDouble()
		{
			lock (this)
				return NextDoubleUnsynchronized();
		}

		public double NextDoubleUnsynchronized()
		{
			// Dividing by uint.MaxValue puts the result in 0 to 1 inclusive.
			return NextUnsignedUnsynchronized() / (double)uint.MaxValue;
		}

		public bool NextBool(double probability)
		{
			lock (this)
				return NextBoolUnsynchronized(probability);
		}

		public bool NextBoolUnsynchronized(double probability)
		{
			return (NextDoubleUnsynchronized() < probability);
		}

		private void FillCyclicBuffer(uint seed)
		{
			mCyclicBuffer = new uint[55];
			for (var i = 0; i < 55; ++i) {
				seed = (seed * 172790621u) + 1u;
				mCyclicBuffer[i] = seed;
			}
			mPos0 = 0;
			mPos1 = 30;
			mPos2 = 54;
		}

		public void RandomShuffle<T>(IList<T> list)
		{
			this.InternalRandomShuffle<T>(list, (Func<int, int>)(this.Next));
		}

		public void RandomShuffleUnsynchronized<T>(IList<T> list)
		{
			this.InternalRandomShuffle<T>(list, (Func<int, int>)(this.NextUnsynchronized));
		}

		private void InternalRandomShuffle<T>(IList<T> list, Func<int, int> func)
		{
			var i = list.Count;
			while (i > 1) {
				--i;
				// Picks an index in 0..i, so element i may stay in place, as the Fisher–Yates
				// shuffle requires.
				var num = func(i + 1);
				var obj = list[num];
				list[num] = list[i];
				list[i] = obj;
			}
		}
	}
}
