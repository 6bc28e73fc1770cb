/*
 * Converts values to and from their raw byte form by data-type code, and tests those codes for
 * flag bits. Every code and flag comes from BionicConstants.Instance. GetObjectFromBytes and
 * GetBytes pick a BitConverter or Convert call by exact code match, in the machine byte order of
 * BitConverter. The Is* helpers look up flag constants by name and mask the code with them.
 * ParseInt and IsSafeForType let text input be parsed and range-checked against a type before it
 * is encoded.
 */
using System;
using System.Linq;
using Dalreren.Sysanex.Common.Constants;

namespace Dalreren.Sysanex.Common.Utils
{
	public static class DataTypeHelper
	{
		/// <summary>
		/// Lazily filled caches shared by all callers, set on first use by IsSigned, GetSize, IsInt
		/// and IsBool. boolLongValue is public and can be changed from outside.
		/// </summary>
		private static byte? DataTypeText;
		private static byte? DataTypeSigned;
		private static byte? DataTypeInt;
		public static byte? boolLongValue;

		/// <summary>
		/// Reads one value starting at idx. Fixed-size types ignore len; DATETIME codes come back
		/// as raw unsigned integers, not DateTime.
		/// </summary>
		public static object GetObjectFromBytes(byte dataType, byte[] buffer, int idx, int len = 0)
		{
			if (dataType == BionicConstants.Instance.Common.DATATYPE.UINT8)
				return buffer[idx];
			if (dataType == BionicConstants.Instance.Common.DATATYPE.INT8)
				return (sbyte) buffer[idx];
			if (dataType == BionicConstants.Instance.Common.DATATYPE.BOOL)
				return Convert.ToBoolean(buffer[idx]);
			if (dataType == BionicConstants.Instance.Common.DATATYPE.UINT16)
				return BitConverter.ToUInt16(buffer, idx);
			if (dataType == BionicConstants.Instance.Common.DATATYPE.INT16)
				return BitConverter.ToInt16(buffer, idx);
			if (dataType == BionicConstants.Instance.Common.DATATYPE.UINT32)
				return BitConverter.ToUInt32(buffer, idx);
			if (dataType == BionicConstants.Instance.Common.DATATYPE.INT32)
				return BitConverter.ToInt32(buffer, idx);
			if (dataType == BionicConstants.Instance.Common.DATATYPE.INT64)
				return BitConverter.ToInt64(buffer, idx);
			if (dataType == BionicConstants.Instance.Common.DATATYPE.UINT64)
				return BitConverter.ToUInt64(buffer, idx);
			if (dataType == BionicConstants.Instance.Common.DATATYPE.REAL32)
				return BitConverter.ToSingle(buffer, idx);
			if (dataType == BionicConstants.Instance.Common.DATATYPE.REAL64)
				return BitConverter.ToDouble(buffer, idx);
			if (dataType == BionicConstants.Instance.Common.DATATYPE.DATETIME32)
				return BitConverter.ToUInt32(buffer, idx);
			if (dataType == BionicConstants.Instance.Common.DATATYPE.DATETIME64)
				return BitConverter.ToUInt64(buffer, idx);
			if (dataType == BionicConstants.Instance.Common.DATATYPE.BUFFER)
			{
				// BUFFER and TEXT have no fixed size, so the caller must pass the byte count.
				if (len == 0)
					throw new ArgumentException("BUFFER size should NOT be 0!");

				var ret = new byte[len];
				Buffer.BlockCopy(buffer, idx, ret, 0, len);
				return ret;
			}
			if (dataType == BionicConstants.Instance.Common.DATATYPE.TEXT)
			{
				if (len == 0)
					throw new ArgumentException("TEXT size should NOT be 0!");

				// NUL characters anywhere in the decoded text are removed, including the padding
				// added by GetBytes.
				return EncodingUtils.GetString(buffer, idx, len).Replace("\0", "");
			}

			throw new ArgumentException("Don't know how to handle " + dataType.ToString("X"));
		}

		/// <summary>
		/// Returns the value paired with an error message. The message is null on success; on
		/// failure the value is 0 and the message is set.
		/// </summary>
		public static Tuple<long, string> ParseInt(string text)
		{
			if (long.TryParse(text, out var l))
				return new Tuple<long, string>(l, null);
			else if (text.Trim().ToUpper().StartsWith("0X"))
			{
				try
				{
					// Convert.ToInt64 in base 16 reads the digits as two's complement, so
					// "0xFFFFFFFFFFFFFFFF" gives -1.
					return new Tuple<long, string>(Convert.ToInt64(text, 16), null);
				}
				catch
				{
					return new Tuple<long, string>(0, "Unable to parse " + text + " as hex to long");
				}
			}
			else if (text.Trim().ToUpper().StartsWith("0B"))
			{
				try
				{
					// Every "0B" in the uppercased text is removed before parsing, so "0b101"
					// becomes "101" and yields 5.
					return new Tuple<long, string>(Convert.ToInt64(text.ToUpper().Replace("0B", ""), 2), null);
				}
				catch
				{
					return new Tuple<long, string>(0, "Unable to parse value " + text + " as binary to long");
				}
			}

			return new Tuple<long, string>(0, "Unable to parse value " + text + " to long");
		}

		/// <summary>
		/// Round-trip test: writes the long as 8 bytes, decodes them as dt from offset 0, and
		/// compares. For UINT8 and 300 the low byte decodes as 44, so it returns false. For BOOL, 1
		/// passes and 2 decodes as true, which is 1, so it fails.
		/// </summary>
		public static bool IsSafeForType(byte dt, long l)
		{
			var bytes = BitConverter.GetBytes(l);
			var o = GetObjectFromBytes(dt, bytes, 0, 0);
			// Rejected first because Convert.ToInt64 would overflow on these values.
			if (o is ulong u && u > long.MaxValue)
				return false;
			var x = Convert.ToInt64(o);

			return x == l;
		}

		/// <summary>
		/// Encodes p for code dt. Convert throws OverflowException when p is out of range, for
		/// example 300 for UINT8.
		/// </summary>
		public static byte[] GetBytes(byte dt, object p, int length = 0)
		{
			if (dt == BionicConstants.Instance.Common.DATATYPE.UINT8)
				return new[] { Convert.ToByte(p) };
			if (dt == BionicConstants.Instance.Common.DATATYPE.INT8)
				return new[] { (byte) Convert.ToSByte(p) };
			if (dt == BionicConstants.Instance.Common.DATATYPE.BOOL)
				return new[] { (byte) (Convert.ToBoolean(p) ? 0x01 : 0x00) };
			if (dt == BionicConstants.Instance.Common.DATATYPE.UINT16)
				return BitConverter.GetBytes(Convert.ToUInt16(p));
			if (dt == BionicConstants.Instance.Common.DATATYPE.INT16)
				return BitConverter.GetBytes(Convert.ToInt16(p));
			if (dt == BionicConstants.Instance.Common.DATATYPE.UINT32)
				return BitConverter.GetBytes(Convert.ToUInt32(p));
			if (dt == BionicConstants.Instance.Common.DATATYPE.DATETIME32)
				return BitConverter.GetBytes(Convert.ToUInt32(p));
			if (dt == BionicConstants.Instance.Common.DATATYPE.INT32)
				return BitConverter.GetBytes(Convert.ToInt32(p));
			if (dt == BionicConstants.Instance.Common.DATATYPE.UINT64)
				return BitConverter.GetBytes(Convert.ToUInt64(p));
			if (dt == BionicConstants.Instance.Common.DATATYPE.DATETIME64)
				return BitConverter.GetBytes(Convert.ToUInt64(p));
			if (dt == BionicConstants.Instance.Common.DATATYPE.INT64)
				return BitConverter.GetBytes(Convert.ToInt64(p));
			if (dt == BionicConstants.Instance.Common.DATATYPE.REAL32)
				return BitConverter.GetBytes(Convert.ToSingle(p));
			if (dt == BionicConstants.Instance.Common.DATATYPE.REAL64)
				return BitConverter.GetBytes(Convert.ToDouble(p));
			if (dt == BionicConstants.Instance.Common.DATATYPE.BUFFER)
			{
				if (p is byte[] bytes)
					return bytes;

				if (p is string str)
				{
					// Dashes are removed so text like "01-A2" parses as a hex string.
					return ByteHelper.HexStringToBytes(str.Replace("-", ""));
				}

				throw new ArgumentException("Don't know how to get buffer from " + p.GetType());
			}
			if (dt == BionicConstants.Instance.Common.DATATYPE.TEXT)
			{
				// Text is NUL-padded or cut to min(length, 14) characters: "hello" with length 8
				// becomes "hello" plus three NULs. The default length of 0 gives an empty
				// encoding.
				var max = Math.Min(length, 14);
				return EncodingUtils.GetBytes(((string)p).PadRight(max, '\0').Substring(0, max));
			}

			throw new ArgumentException("Don't know how to handle " + GetName(dt));
		}

		/// <summary>
		/// TEXT is excluded outright, even if its code shares the signed bit.
		/// </summary>
		public static bool IsSigned(byte dt)
		{
			DataTypeText ??= (byte)BionicConstants.Instance.GetConstant("DATATYPE.TEXT").LongValue();
			DataTypeSigned ??= (byte)BionicConstants.Instance.GetConstant("DATATYPE.SIGNED").LongValue();

			return dt != DataTypeText && (dt & DataTypeSigned) > 0;
		}

		public static byte GetSize(byte x)
		{
			DataTypeText ??= (byte)BionicConstants.Instance.GetConstant("DATATYPE.TEXT").LongValue();

			// The size in bytes sits in the low four bits of the code; TEXT reports 0 because its
			// length varies.
			var size = (byte)(x & 0x0F);  //LOW NIBBLE
			return (byte)(x == DataTypeText ? 0 : size);
		}

		public static string GetName(byte dt)
		{
			return BionicConstants.Instance.GetConstant("DATATYPE", dt)?.Name ?? dt.ToString();
		}

		public static bool IsInt(byte dt)
		{
			DataTypeInt ??= (byte)BionicConstants.Instance.GetConstant("DATATYPE.INT").LongValue();
			return (dt & DataTypeInt) > 0;
		}

		/// <summary>
		/// Every bit of the BOOL constant must be present, whereas IsInt accepts any shared bit.
		/// </summary>
		public static bool IsBool(byte dt)
		{
			boolLongValue ??= (byte)BionicConstants.Instance.GetConstant("DATATYPE.BOOL").LongValue();
			return (dt & boolLongValue) == boolLongValue;
		}

		public static bool IsText(byte dt)
		{
			var DataTypeText = (byte)BionicConstants.Instance.GetConstant("DATATYPE.TEXT").LongValue();
			return (dt & DataTypeText) == DataTypeText;
		}

		public static bool IsBuffer(byte dt)
		{
			var DataTypeBuffer = (byte)BionicConstants.Instance.GetConstant("DATATYPE.BUFFER").LongValue();
			return (dt & DataTypeBuffer) == DataTypeBuffer;
		}

		public static bool IsDateTime(byte x)
		{
			var DataTypeDateTime32 = (byte) BionicConstants.Instance.GetConstant("DATATYPE.DATETIME32").LongValue();
			var DataTypeDateTime64 = (byte) BionicConstants.Instance.GetConstant("DATATYPE.DATETIME64").LongValue();

			return ((x & DataTypeDateTime32) == DataTypeDateTime32 || (x & DataTypeDateTime64) == DataTypeDateTime64);
		}
		/// <summary>
		/// BUFFER is excluded even when its code overlaps the REAL flag.
		/// </summary>
		public static bool IsReal(byte x)
		{
			var DataTypeBuffer = (byte) BionicConstants.Instance.GetConstant("DATATYPE.BUFFER").LongValue();
			var DataTypeReal = (byte) BionicConstants.Instance.GetConstant("DATATYPE.REAL").LongValue();
			
			return (x != DataTypeBuffer && (x & DataTypeReal) > 0);
		}
	}
}
