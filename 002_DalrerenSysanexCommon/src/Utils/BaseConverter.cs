/*
 * Converts unsigned 64-bit numbers and GUIDs to and from digit strings in any radix from 2 up to
 * the length of a digit alphabet, which defaults to the 62-character one. Dec2String builds the
 * digits by repeated division, and String2Dec rebuilds the number by summing digit times a growing
 * power of the radix.
 */
using System;

namespace Dalreren.Sysanex.Common.Utils;

/// <see cref="https://stackoverflow.com/questions/5340117/convert-string-with-any-base-to-decimal"/>
/// <see cref="https://stackoverflow.com/questions/6213737/arbitrary-number-base-conversion-algorithm"/>
public class BaseConverter
{
	/// <summary>
	/// 64 characters fit the longest result, which is a full 64-bit value written in radix 2.
	/// </summary>
	private const int BitsInLong = 64;
	public const string Digits62 = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";
	public const string DigitsCaseSensitive62 = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ!#$%&()*+,-./{}:;<=>?@[]^_";

	public static string Guid2String(Guid guid, UInt32 radix)
	{
		return Guid2String(Digits62, guid, radix);
	}
	
	public static string Guid2String(string digits, Guid guid, UInt32 radix)
	{
		var bytes = guid.ToByteArray();

		// The GUID's 16 bytes are split into two 8-byte halves, each encoded on its own and joined
		// with no separator.
		return Dec2String(digits,BitConverter.ToUInt64(bytes, 0),radix) + Dec2String(digits, BitConverter.ToUInt64(bytes, 8), radix);
	}
	
	public static string Dec2String(UInt64 decimalNumber, uint radix)
	{
		return Dec2String(Digits62, decimalNumber, radix);
	}

	public static string Dec2String(string Digits, UInt64 decimalNumber, uint radix)
	{
		if (radix < 2 || radix > Digits.Length)
			throw new ArgumentException("The radix must be >= 2 and <= " + Digits.Length);

		if (decimalNumber == 0)
			return "0";

		int index = BitsInLong - 1;
		char[] charArray = new Char[BitsInLong];

		while (decimalNumber != 0)
		{
			// Digits come out least significant first. For example, 255 in radix 16 gives
			// remainder 15 ('F'), then 15 gives 'F' again, so the result is "FF".
			int remainder = (int) (decimalNumber % radix);
			charArray[index--] = Digits[remainder];
			decimalNumber /= radix;
		}

		// The loop leaves index one slot before the first digit written, so the slice starts at
		// index + 1.
		return new String(charArray, index + 1, BitsInLong - index - 1);
	}

	public static UInt64 String2Dec(ReadOnlySpan<char> number, uint radix)
	{
		return String2Dec(Digits62, number, radix);
	}

	public static UInt64 String2Dec(ReadOnlySpan<char> digits, ReadOnlySpan<char> number, uint radix)
	{
		if (radix < 2 || radix > digits.Length)
			throw new ArgumentException("The radix must be >= 2 and <= " + digits.Length);

		if (number.IsEmpty)
			return 0;

		UInt64 result = 0;
		ulong multiplier = 1;
		for (int i = number.Length - 1; i >= 0; i--)
		{
			char c = number[i];
			int digit = digits.IndexOf(c); //Will return -1 if character doesn't exist
			if (digit == -1)
				throw new ArgumentException(
					"Invalid character in the arbitrary numeral system number",
					"number");

			// A digit's value is its position in the alphabet. For example, "FF" in radix 16 gives
			// 15*1 + 15*16 = 255.
			result += (ulong) digit * multiplier;
			multiplier *= radix;
		}

		return result;
	}
}
