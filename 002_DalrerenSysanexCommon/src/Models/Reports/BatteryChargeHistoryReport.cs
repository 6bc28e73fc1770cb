/*
 * Parses a battery charge history bulk into one "Charges" table. The bulk has a 6-byte header
 * followed by 8-byte charge records, and each record becomes a row that shows its timestamp twice,
 * as a DateTime and as raw seconds. The smallest and largest record timestamps set From and To.
 * The header values and a hex dump of the buffer go into the table metadata.
 */
using System;
using System.Linq;
using Dalreren.Sysanex.Common.Utils;

namespace Dalreren.Sysanex.Common.Models.Reports
{
    public class BatteryChargeHistoryReport : TableReport
    {
        public BatteryChargeHistoryReport() : base("DEVICE_REPORTS.BATTERY_CHARGE_HISTORY") { }


        /*
      Order is : 4 bytes (At), 2 bytes (plugged-in count), and for each battery charging: 4 bytes timestamp in seconds, 2 bytes plug-in count, 2 bytes voltage.
       */
        protected override void UpdateWithBulk(byte[] buffer)
        {
                base.UpdateWithBulk(buffer);
            // A buffer shorter than the 6-byte header adds no Charges table and leaves Created,
            // From and To unset here; the base call above has already run.
            if (buffer == null || buffer.Length < 6)
                return;
            var chargeTable = new Table() { Name = "Charges" };

            Created = DateTime.UtcNow;

            int idx = 0;
            // These are sentinels: each record lowers from and raises to. With no records they
            // stay at these extremes and are still converted into From and To.
            uint from = UInt32.MaxValue;
            uint to = UInt32.MinValue;


            // Multi-byte fields are read with BitConverter, so they are taken in the platform's
            // byte order.
            uint at = BitConverter.ToUInt32(buffer, idx);
            idx += 4;
            UInt16 pluggedInCount = BitConverter.ToUInt16(buffer, idx);
            idx += 2;


            chargeTable.Columns.Add(new Table.Column() { Title = "at", DataType = typeof(DateTime) });
            chargeTable.Columns.Add(new Table.Column() { Title = "timestamp", DataType = typeof(uint) });
            chargeTable.Columns.Add(new Table.Column() { Title = "pluggedInCount", DataType = typeof(UInt16) });
            chargeTable.Columns.Add(new Table.Column() { Title = "voltage", DataType = typeof(UInt16) });


            // The loop runs while a whole 8-byte record remains (idx + 8 <= Length). For example,
            // a 22-byte buffer yields records at offsets 6 and 14; a trailing partial record is
            // ignored.
            while (idx < buffer.Length - 7)
            {

                uint item = BitConverter.ToUInt32(buffer, idx);
                idx += 4;

                from = Math.Min(from, item);
                to = Math.Max(to, item);

                UInt16 plugIn = BitConverter.ToUInt16(buffer, idx);
                idx += 2;
                UInt16 voltage = BitConverter.ToUInt16(buffer, idx);
                idx += 2;


                chargeTable.Rows.Add(
                    new()  {
                         new(DateUtils.DateTimeFromEpocSec(item)),
                         new(item),
                         new(plugIn),
                         new(voltage),
                        }
                    );

            }

            From = DateUtils.DateTimeFromEpocSec(from);
            To = DateUtils.DateTimeFromEpocSec(to);

            chargeTable.Metadata.Add("from", From);
            chargeTable.Metadata.Add("to", To);
            chargeTable.Metadata.Add("pluggedInCount", pluggedInCount);
            chargeTable.Metadata.Add("timestamp", at);
            chargeTable.Metadata.Add("at", DateUtils.DateTimeFromEpocSec(at));
            chargeTable.Metadata.Add("buffer", BitConverter.ToString(buffer));

            Tables.Add(chargeTable);
        }
    }
}
