/*
 * Computes a 16-bit checksum over values and byte data by feeding each byte through a 16-entry
 * lookup table, four bits at a time. SafeCRC16 accepts a boxed value and sends it to the right
 * overload: strings go through the ASCII overload, doubles and floats through their raw bytes. The
 * public overloads all start the running value at zero and hand off to CRC_Calc16. CRC_Calc16
 * folds the bytes one at a time through CRC_Get16.
 */
using System;
using System.Buffers;
using System.Text;
using System.Text.Json;

namespace Dalreren.Sysanex.Common.Utils
{
    public class CRC16Utils
    {
        /// <summary>
        /// Lookup table indexed by a 4-bit nibble, so each byte takes two lookups (low nibble, then
        /// high nibble) instead of one 256-entry lookup.
        /// </summary>
        private static readonly ushort[] au16CRC16Table = new ushort[]
        {
            0x0000, 0xCC01, 0xD801, 0x1400, 0xF001, 0x3C00, 0x2800, 0xE401, 
            0xA001, 0x6C00, 0x7800, 0xB401, 0x5000, 0x9C01, 0x8801, 0x4400
        };

        /// <summary>
        /// Null gives 0 and an unknown type throws ArgumentException. Double and float are tested
        /// before the numeric check, so they hash their binary form rather than their text.
        /// </summary>
        public static ushort SafeCRC16(object obj)
        {
            // Kept as the result only for a JsonElement that is neither a string nor a number,
            // such as an object, array, boolean or null element.
            UInt16 res = 0x11;
            if (obj == null)
                res = 0;
            else if (obj is double)
            {
                double d = (double)obj;
                res = CRC16(BitConverter.GetBytes(d));
            }
            else if (obj is float)
            {
                float f = (float)obj;
                res = CRC16(BitConverter.GetBytes(f));
            }
            else if (obj is string)
            {
                string s = (string)obj;
                res = CRC16(s);
            }
            else if (ByteHelper.IsNumericObject(obj))
            {
                string s = obj.ToString();
                res = CRC16(s);
            }
            else if (obj is JsonElement)
            {
                JsonElement e = (JsonElement)obj;
                if (e.ValueKind == JsonValueKind.String)
                    res = SafeCRC16(e.GetString());
                else if (e.ValueKind == JsonValueKind.Number)
                    res = e.TryGetInt64(out long l) ? SafeCRC16(l) : SafeCRC16(e.GetDouble());
            }
            else
                throw new ArgumentException("Don't know how to handle " + obj.GetType().FullName);

            return res;
        }

        public static UInt16 CRC16(string s) {
            byte[] rented = null;
            var count = Encoding.ASCII.GetByteCount(s);
            // Strings of up to 1024 ASCII bytes use a fixed 1024-byte stack buffer; longer ones
            // rent from the shared pool, which may hand back an array larger than count.
            Span<byte> bytes = count <= 1024 ? stackalloc byte[1024] : (rented = ArrayPool<byte>.Shared.Rent(count));
            Encoding.ASCII.GetBytes(s, bytes);
            // Zeroes everything after the encoded text, so the padding bytes that follow are
            // always zero for any given string.
            bytes.Slice(count).Clear();
            
            var length = bytes.Length; //Length, not count, important here!
            // The checksum covers the whole buffer, padding included: for "AB" it runs over the 2
            // text bytes followed by 1022 zero bytes.
            var crc = CRC16(bytes, length);

            if (rented != null)
                ArrayPool<byte>.Shared.Return(rented);

            return crc;
        }
        public static UInt16 CRC16(byte[] buffer) {
            return CRC16(buffer, buffer.Length);
        }

        /// <summary>
        /// length must not exceed buffer.Length, or indexing in CRC_Calc16 throws.
        /// </summary>
        public static UInt16 CRC16(byte[] buffer, int length) {
            return CRC_Calc16((UInt16) 0, buffer, (UInt32) length);
        }

        public static UInt16 CRC16(Span<byte> buffer, int length) {
            return CRC_Calc16((UInt16) 0, buffer, (UInt32) length);
        }

        private static UInt16 CRC_Calc16(UInt16 u16CRC_, byte[] pu8DataPtr_, UInt32 size) {
            for (var i = (UInt32) 0; i < size; i++) {
                var u8Byte = pu8DataPtr_[i];
                u16CRC_ = CRC_Get16(u16CRC_, u8Byte);
            }

            return u16CRC_;
        }

        private static UInt16 CRC_Calc16(UInt16 u16CRC_, Span<byte> pu8DataPtr_, UInt32 size) {
            for (var i = 0; i < size; i++) {
                var u8Byte = pu8DataPtr_[i];
                u16CRC_ = CRC_Get16(u16CRC_, u8Byte);
            }

            return u16CRC_;
        }

        /// <summary>
        /// Each half-step shifts the running value right by 4, then XORs in the table entry for the
        /// nibble that was shifted out and the entry for the data nibble.
        /// </summary>
        private static UInt16 CRC_Get16(UInt16 u16CRC_, byte u8Byte_) {
            var u16Temp = au16CRC16Table[(u16CRC_ & 0x000F)];
            u16CRC_ = (UInt16) ((u16CRC_ >> 4) & 0x0FFF);
            u16CRC_ = (UInt16) ((u16CRC_ ^ u16Temp) ^ au16CRC16Table[(u8Byte_ & 0x0F)]);

            u16Temp = au16CRC16Table[(u16CRC_ & 0x000F)];
            u16CRC_ = (UInt16) ((u16CRC_ >> 4) & 0x0FFF);
            u16CRC_ = (UInt16) ((u16CRC_ ^ u16Temp) ^ au16CRC16Table[((u8Byte_ >> 4) & 0x0F)]);

            return u16CRC_;
        }
    }
}
