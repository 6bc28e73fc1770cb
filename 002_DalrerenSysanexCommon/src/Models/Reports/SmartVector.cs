/*
 * VariableVector parses one typed vector from a buffer. The layout is a 4-byte type id, then a
 * 2-byte count, then that many elements of the type's DataSize. VariableVectorCollection gathers
 * the vectors in order. The first vector holds epoch-millisecond timestamps, which are stamped
 * onto the matching elements of each later vector. GetVariables returns only the later vectors'
 * values, flattened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Dalreren.Sysanex.Common.Constants;
using Dalreren.Sysanex.Common.Models.Reports;
using Dalreren.Sysanex.Common.Utils;

namespace Dalreren.Sysanex.Common.Models.Reports
{
    namespace Smart
    {
        public class VariableVector
        {
            /// <summary>
            /// Used only by ToString to format each value.
            /// </summary>
            private readonly string? format;

            public VariableType VariableType { get; }

            public ushort Length { get; }

            public ushort OverallLength { get; }

            public List<Variable> Values { get; } = new List<Variable>();

            public Type DataType { get; internal set; }
            
            public VariableVector(byte[] buffer, int idx, string? format = null)
            {
                this.format = format;

                // VariableVectors are a variable definition with a type defined, the global id'ed type constant list,
                // followed by a 2 byte value that represents the length, and then 
                // by the Length amount of items of the defined type
                uint typeId = BitConverter.ToUInt32(buffer, idx);
                idx += 4;

                // ById may return null. That case throws instead of producing a vector with no
                // type.
                VariableType = VariableTypes.ById(typeId)!;
                if (VariableType == null)
                    throw new Exception("Unknown VariableType id " + typeId + " in VariableVector");

                Length = BitConverter.ToUInt16(buffer, idx);
                idx += 2;

                for (int i = 0; i < Length; i++)
                {
                    var v = new Variable(VariableType.Id);
                    v.Set(buffer, idx, 20);
                    Values.Add(v);
                    // Elements are packed with no gaps, each DataSize bytes long.
                    idx += VariableType.DataSize;
                }

                // The header is 6 bytes. Five elements of 2 bytes give 16. The cast to ushort
                // truncates totals above 65535.
                OverallLength = (ushort)(6 + Length * VariableType.DataSize);

            }

            public override string ToString()
            {
                // Produces text such as "Name, Length:3, Values:[1, 2, 3]".
                var sb = new StringBuilder($"{VariableType.Name}, Length:{Length}, Values:[");
                var sep = "";
                for (int i = 0; i < Values.Count; i++)
                {
                    sb.Append(sep);
                    sb.Append(Values[i].NumValue.ToString(this.format ?? ""));
                    sep = ", ";
                }

                sb.Append(']');

                return sb.ToString();
            }
        }

        public class VariableVectorCollection : IVariableListReport
        {
            public List<VariableVector> VariableVectors { get; } = new List<VariableVector>();
            public int Count => VariableVectors.Count;

            public void Add(VariableVector variableVector)
            {
                VariableVectors.Add(variableVector);
                // The first vector holds the timestamps for the vectors that follow.
                if (VariableVectors.Count == 1)
                    return;

                // Each later vector needs at least as many values as the timestamp vector. If it
                // has fewer, indexing throws ArgumentOutOfRangeException after the vector has
                // already been added.
                var times = VariableVectors[0].Values;
                for (var i = 0; i < times.Count; i++)
                    variableVector.Values[i].Created = DateUtils.DateTimeFromEpocMs(times[i].NumValue);
            }

            public List<Variable> GetVariables()
            {
                var result = new List<Variable>();
                // Starts at 1 to leave out the timestamp vector.
                for (int i = 1; i < VariableVectors.Count; i++)
                    result.AddRange(VariableVectors[i].Values);
                return result;
            }

            /// <summary>
            /// The number of timestamps in the first vector, or 0 when the collection is empty.
            /// </summary>
            public int RowCount => Count > 0 ? VariableVectors[0].Values.Count : 0;
        }
    }
}
