/*
 * Adds Random extension methods that draw values of every signed and unsigned integer width, plus
 * float and double, from a given range. Each integer overload scales NextDouble into [min, max)
 * through the double overload at the end, then casts the result to the target type, which
 * truncates toward zero. The overloads without bounds pass the type's full MinValue and MaxValue.
 * For example, NextInt8(-10, 10) with a draw of 0.25 gives 0.25 * 20 - 10 = -5.
 */
using System;

namespace Dalreren.Sysanex.Common.Utils
{
    public static class RandomExtensions
    {
        //
        // Signed ints
        //
        public static sbyte NextInt8(this Random rand)
        {
            // The draw is below 1 and the cast truncates, so sbyte.MaxValue is never returned, and
            // the other integer overloads likewise never return their max. Negative fractions
            // round up, so -127.6 becomes -127.
            return rand.NextInt8(sbyte.MinValue, sbyte.MaxValue);
        }

        public static sbyte NextInt8(this Random rand, sbyte min, sbyte max)
        {
            return (sbyte)rand.NextDouble(min, max);
        }

        public static short NextInt16(this Random rand)
        {
            return rand.NextInt16(short.MinValue, short.MaxValue);
        }

        public static short NextInt16(this Random rand, short min, short max)
        {
            return (short)rand.NextDouble(min, max);
        }

        public static int NextInt32(this Random rand)
        {
            return rand.NextInt32(int.MinValue, int.MaxValue);
        }

        public static int NextInt32(this Random rand, int min, int max)
        {
            return (int)rand.NextDouble(min, max);
        }

        public static long NextInt64(this Random rand)
        {
            // The static-call form binds this class's three-argument overload explicitly, whatever
            // instance methods Random itself declares.
            return NextInt64(rand, long.MinValue, long.MaxValue);
        }

        public static long NextInt64(this Random rand, long min, long max)
        {
            return (long)rand.NextDouble(min, max);
        }


        //
        // Unsigned ints
        //
        public static byte NextUInt8(this Random rand)
        {
            return rand.NextUInt8(byte.MinValue, byte.MaxValue);
        }

        public static byte NextUInt8(this Random rand, byte min, byte max)
        {
            return (byte)rand.NextDouble(min, max);
        }

        public static ushort NextUInt16(this Random rand)
        {
            return rand.NextUInt16(ushort.MinValue, ushort.MaxValue);
        }

        public static ushort NextUInt16(this Random rand, ushort min, ushort max)
        {
            return (ushort)rand.NextDouble(min, max);
        }

        public static uint NextUInt32(this Random rand)
        {
            return rand.NextUInt32(uint.MinValue, uint.MaxValue);
        }

        public static uint NextUInt32(this Random rand, uint min, uint max)
        {
            return (uint)rand.NextDouble(min, max);
        }

        public static ulong NextUInt64(this Random rand)
        {
            return rand.NextUInt64(ulong.MinValue, ulong.MaxValue);
        }

        public static ulong NextUInt64(this Random rand, ulong min, ulong max)
        {
            return (ulong)rand.NextDouble(min, max);
        }

        //
        // Floats and Doubles
        //
        public static float NextFloat(this Random rand)
        {
            return (float)rand.NextDouble();
        }

        public static float NextFloat(this Random rand, float min, float max)
        {
            // Throws when the span overflows float for any nonzero draw. For example, min =
            // -float.MaxValue and max = float.MaxValue make max - min infinite.
            float rnd = (float)rand.NextDouble() * (max - min) + min;
            if (float.IsInfinity(rnd))
                throw new ArgumentOutOfRangeException("Inf float random number");
            return rnd;
        }

        public static double NextDouble(this Random rand, double min, double max)
        {
            // Every integer overload ends here, passing its bounds widened to double, so even the
            // full ulong span stays finite and reaches the cast.
            double rnd = rand.NextDouble() * (max - min) + min;
            if (double.IsInfinity(rnd))
                throw new ArgumentOutOfRangeException("Inf double random number");
            return rnd;
        }
    }
}
