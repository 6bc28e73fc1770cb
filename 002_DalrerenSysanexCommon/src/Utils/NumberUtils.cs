/*
 * Small numeric helpers: they format a number together with its hex form, pack an int into a Guid
 * and test whether a boxed value is numeric.
 */
using System;
using System.Net.Sockets;
using System.Collections.Generic;

namespace Dalreren.Sysanex.Common.Utils
{
    public static class NumberUtils
    {
        public static string NumberToStringWithHex(long l)
        {
            // For example, 255 gives "255 (0xFF)" and -1 gives "-1 (0xFFFFFFFFFFFFFFFF)", since X
            // prints the 64-bit two's complement.
            return l.ToString() + " (0x" + l.ToString("X") + ")";
        }

        /// <summary>
        /// Converts a number to a Guid
        /// </summary>
        /// <param name="value">The value to convert</param>
        public static Guid Int2Guid(Int32 value)
        {
            // The int's four bytes, in the platform's byte order, fill the first four Guid bytes
            // and the other twelve stay zero, so distinct values give distinct Guids.
            byte[] bytes = new byte[16];
            BitConverter.GetBytes(value).CopyTo(bytes, 0);
            return new Guid(bytes);
        }

        public static bool IsNumber(object obj)
        {
            // bool counts as a number here, while char does not; null gives false.
            return (obj is sbyte
                    || obj is byte
                    || obj is short
                    || obj is ushort
                    || obj is int
                    || obj is uint
                    || obj is long
                    || obj is ulong
                    || obj is float
                    || obj is double
                    || obj is decimal
                    || obj is bool);
        }
    }
}
