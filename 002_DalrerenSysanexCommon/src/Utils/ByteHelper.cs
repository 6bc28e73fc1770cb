/*
 * Packs model variables into small byte frames, reads them back, and holds a few byte utilities. A
 * get frame carries opcode 0xB0, a 4-byte id and a flags byte. A set frame uses 0xB1 with the same
 * header followed by up to 14 value bytes encoded according to the variable's type.
 * VariableFromBuffer reads the set layout at an offset.
 */
using Dalreren.Sysanex.Common.Models;
using System.Text;

namespace Dalreren.Sysanex.Common.Utils;

public class ByteHelper
{

  public static byte[] GetVariableBuffer(long vr, byte flags = 0)
  {
    Span<byte> buff = stackalloc byte[1 + 4 + 1];
    // The id is the low 32 bits of vr in machine byte order, so on a little-endian host vr
    // 0x01020304 gives B0 04 03 02 01 flags.
    BitConverter.TryWriteBytes(buff.Slice(1), (uint)vr);
    buff[0] = 0xB0; //GetVariable
    buff[buff.Length - 1] = flags;
    return buff.ToArray();
  }

  public static byte[] SetVariableBuffer(Models.Variable variable, byte flags = 0x1)
  {
    if (variable == null) throw new ArgumentNullException(nameof(variable));
    if (variable.VariableType == null) throw new Exception("VariableType is null for variabletype:" + variable.VariableTypeId);
    byte[] buff;
    var t = variable.VariableType;
    if (t.IsInt)
    {
      // Integers are narrowed to DataSize bytes with a signed or unsigned cast, so a 2-byte signed
      // -1 becomes FF FF.
      if (t.DataSize == 1)
      {
        if (t.IsSigned)
        {
          buff = new byte[] { (byte)((sbyte)variable.NumValue) };
        }
        else
        {
          buff = new byte[] { (byte)(variable.NumValue) };
        }
      }
      else if (t.DataSize == 2)
      {
        if (t.IsSigned)
        {
          buff = BitConverter.GetBytes((short)variable.NumValue);
        }
        else
        {
          buff = BitConverter.GetBytes((ushort)variable.NumValue);
        }
      }
      else if (variable.VariableType.DataSize == 4)
      {
        if (t.IsSigned)
        {
          buff = BitConverter.GetBytes((int)variable.NumValue);
        }
        else
        {
          buff = BitConverter.GetBytes((uint)variable.NumValue);
        }
      }
      else if (variable.VariableType.DataSize == 8)
      {
        if (t.IsSigned)
        {
          buff = BitConverter.GetBytes((long)variable.NumValue);
        }
        else
        {
          buff = BitConverter.GetBytes((ulong)variable.NumValue);
        }
      }
      else
      {
        throw new ArgumentException("Don't know how to handle " + t.Name);
      }
    }
    else if (t.IsReal)
    {
      // 4-byte reals are written as float; any other size writes NumValue at its own width.
      buff = t.DataSize == 4 ? BitConverter.GetBytes((float)variable.NumValue) : BitConverter.GetBytes(variable.NumValue);
    }
    else if (t.IsBool)
    {
      buff = BitConverter.GetBytes(variable.NumValue > 0);
    }
    else if (t.IsText)
    {
      buff = variable.StringValue != null ? EncodingUtils.GetBytes(variable.StringValue) : Array.Empty<byte>();
    }
    else if (t.IsBuffer)
    {
      // Dashes are removed first, so "0A-1B" decodes to { 0x0A, 0x1B }.
      buff = HexStringToBytes(variable.StringValue?.Replace("-", "")!);
    }
    else
    {
      throw new NotImplementedException("only int, real, bool and text supported");
    }

    // Values longer than 14 bytes are truncated, capping the frame at 20 bytes.
    var len = Math.Min(buff.Length, 14);

    Span<byte> data = new byte[1 + 4 + 1 + len];

    data[0] = 0xb1;
    BitConverter.TryWriteBytes(data.Slice(1, 4), (uint)variable.VariableTypeId);
    data[5] = flags;
    buff.AsSpan().Slice(0, len).CopyTo(data.Slice(6));

    return data.ToArray();
  }

  public static Variable VariableFromBuffer(byte[] buffer, int idx = 0)
  {
    // The opcode byte at idx is not checked; the id and flags are read from the offsets
    // SetVariableBuffer writes, and the variable gets a fresh GUID as Id.
    var typeId = BitConverter.ToUInt32(buffer, idx + 1);
    var v = new Variable() { Id = Guid.NewGuid().ToString(), VariableTypeId = typeId, Flags = buffer[idx + 5] };
    v.Set(buffer, idx + 6, 20);
    return v;
  }

  public static byte[] HexStringToBytes(string hex)
  {
    return Convert.FromHexString(hex);
  }

  static ByteHelper()
  {
  }

  public static bool IsNumericObject(object? p)
  {
      // bool counts as numeric here, while decimal and char do not.
      return p != null && (
          p is byte ||
          p is sbyte ||
          p is int ||
          p is uint ||
          p is short ||
          p is ushort ||
          p is long ||
          p is ulong ||
          p is float ||
          p is double ||
          p is bool
      );
  }

  /// <summary>
  /// Returns the length and start index of the longest run of b; ties keep the first run because
  /// the comparison is strict, and no match gives (0, -1). Example: { 1, 7, 7, 2, 7, 7, 7 } with b
  /// = 7 records (2, 1) at index 3, then the check after the loop replaces it with (3, 4) because
  /// that run ends the array.
  /// </summary>
  public static Tuple<int /* len */, int /* idx */> MaxBytesInRow(byte[] buff, byte b)
  {
    int maxN = 0;
    int maxIdx = -1;
    int cur = 0;
    int idx = -1;

    for (int i = 0; i < buff.Length; i++)
    {
      if (buff[i] == b)
      {
        cur = cur == 0 ? 1 : cur + 1;
        idx = idx == -1 ? i : idx;
      }
      else
      {
        if (maxN < cur)
        {
          maxN = cur;
          maxIdx = idx;
        }
        maxN = Math.Max(maxN, cur);
        cur = 0;
        idx = -1;
      }
    }
    if (maxN < cur)
    {
      maxIdx = idx;
      maxN = cur;
    }
    return new Tuple<int, int>(maxN, maxIdx);
  }
}
