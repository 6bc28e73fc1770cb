/*
 * Decodes a gait report bulk, which has no header, into one "Gait" table made of fixed 49-byte
 * records, one row per record. Each record starts with a 4-byte epoch-seconds time and a flags
 * byte that packs a state and three detection bits, followed by signed and unsigned measurements
 * read with BitConverter in the platform's byte order. Record times widen From and To, and
 * separately widen raw from/to values that are stored as table metadata. A null buffer logs a
 * warning and adds no table.
 */
using System;
using Microsoft.Extensions.Logging;
using Dalreren.Sysanex.Common.Utils;

namespace Dalreren.Sysanex.Common.Models.Reports
{
    public class GaitReport : TableReport
    {
        public GaitReport() : base("DEVICE_REPORTS.GAIT") { }

        protected override void UpdateWithBulk(byte[] buffer)
        {
                base.UpdateWithBulk(buffer);

            // A null buffer returns after the base call, so Created, From, To and the table are
            // all left untouched.
            if (buffer == null)
            {
                logger.LogWarning("Report contains no data!");
                return;
            }

            Created = DateTime.UtcNow;



            // Sentinel bounds for From and To; the loop below narrows them to the records' range,
            // and with no records they stay as set here.
            From = new DateTime(3000,1,1);
            To = new DateTime(1, 1, 1);

            var gaitTable = new Table() { Name = "Gait" };
            gaitTable.Columns.Add(new Table.Column() { Title = "at",  DataType = typeof(DateTime) });
            // Only the first column has a DataType. Each row must supply 20 cells in exactly this
            // column order.
            gaitTable.Columns.Add(new Table.Column() { Title = "baseDeviceState" });
            gaitTable.Columns.Add(new Table.Column() { Title = "uTurnDetected" });
            gaitTable.Columns.Add(new Table.Column() { Title = "curbDetected" });
            gaitTable.Columns.Add(new Table.Column() { Title = "earlyStateDetected" });
            gaitTable.Columns.Add(new Table.Column() { Title = "legStrideTime" });
            gaitTable.Columns.Add(new Table.Column() { Title = "legSpeed" });
            gaitTable.Columns.Add(new Table.Column() { Title = "footJointAngle" });
            gaitTable.Columns.Add(new Table.Column() { Title = "legSurfaceAngle" });
            gaitTable.Columns.Add(new Table.Column() { Title = "legFilteredSurfaceAngle" });
            gaitTable.Columns.Add(new Table.Column() { Title = "footStanceAngle" });
            gaitTable.Columns.Add(new Table.Column() { Title = "footSwingAngle" });
            gaitTable.Columns.Add(new Table.Column() { Title = "legSwingTimeWalkRatio" });
            gaitTable.Columns.Add(new Table.Column() { Title = "legAccelDelta" });
            gaitTable.Columns.Add(new Table.Column() { Title = "legAccelDeltaHeelstrike" });
            gaitTable.Columns.Add(new Table.Column() { Title = "footEarlyStairVelocityForward" });
            gaitTable.Columns.Add(new Table.Column() { Title = "footEarlyStairVelocityUp" });
            gaitTable.Columns.Add(new Table.Column() { Title = "footEarlyStairPositionForward" });
            gaitTable.Columns.Add(new Table.Column() { Title = "footEarlyStairPositionUp" });
            gaitTable.Columns.Add(new Table.Column() { Title = "earlyStateChangeFalsePositive" });

            int idx = 0;
            uint from = UInt32.MaxValue;
            uint to = UInt32.MinValue;

            // The loop runs while a whole 49-byte record remains (idx + 49 <= Length). For
            // example, a 98-byte buffer gives records at offsets 0 and 49, and leftover bytes
            // shorter than a record are skipped.
            while(buffer != null && idx < buffer.Length - 48)
            {
                uint date = BitConverter.ToUInt32(buffer, idx);
                idx += 4;

                byte flags = buffer[idx++];

                // The low 5 bits give the state (0 to 31), and bits 5, 6 and 7 give the u-turn,
                // curb and early-state flags. For example, 0xA3 gives state 3 with u-turn true,
                // curb false and early state true.
                STATE state = (STATE)(flags & 0x1F);
                bool uTurn = (flags & 0x20) > 0;
                bool curbDetected = (flags & 0x40) > 0;
                bool earlyStateDetected = (flags & 0x80) > 0;
                Int16 legStrideTime = BitConverter.ToInt16(buffer, idx); idx += 2;
                Int16 legSpeed = BitConverter.ToInt16(buffer, idx); idx += 2;
                Int32 footJointAngle = BitConverter.ToInt32(buffer, idx); idx += 4;
                Int32 legSurfaceAngle = BitConverter.ToInt32(buffer, idx); idx += 4;
                Int32 legFilteredSurfaceAngle = BitConverter.ToInt32(buffer, idx); idx += 4;
                Int16 footStanceAngle = BitConverter.ToInt16(buffer, idx); idx += 2;
                Int16 footSwingAngle = BitConverter.ToInt16(buffer, idx); idx += 2;
                byte legSwingTimeWalkRatio = buffer[idx++];
                UInt16 legAccelDelta = BitConverter.ToUInt16(buffer, idx); idx += 2;
                UInt32 legAccelDeltaHeelstrike = BitConverter.ToUInt32(buffer, idx); idx += 4;
                Int32 footEarlyStairVelocityForward = BitConverter.ToInt32(buffer, idx); idx += 4;
                Int32 footEarlyStairVelocityUp = BitConverter.ToInt32(buffer, idx); idx += 4;
                Int32 footEarlyStairPositionForward = BitConverter.ToInt32(buffer, idx); idx += 4;
                Int32 footEarlyStairPositionUp = BitConverter.ToInt32(buffer, idx); idx += 4;
                // The raw byte is cast to ESD_STATE as is, so a value with no named member is kept
                // as a number; the STATE cast above behaves the same way.
                ESD_STATE earlyStateChangeFalsePositive = (ESD_STATE)buffer[idx++];


                // These raw seconds are kept only for the metadata. With no records they stay at
                // the uint extremes and are still converted.
                from = Math.Min(date, from);
                to = Math.Max(date, to);

                DateTime at = DateUtils.DateTimeFromEpocSec(date);
                // Narrows the DateTime bounds from their sentinels; both trackers see the same
                // dates.
                if (at < From) From = at;
                if (at > To) To = at;
                // The first cell pairs the DateTime with its universal sortable ("u") string, and
                // the remaining cells hold the values as decoded.
                gaitTable.Rows.Add(new() { 
                    new(at,at.ToString("u")),
                    new(state),
                    new(uTurn),
                    new(curbDetected),
                    new(earlyStateDetected),
                    new(legStrideTime),
                    new(legSpeed),
                    new(footJointAngle),
                    new(legSurfaceAngle),
                    new(legFilteredSurfaceAngle),
                    new(footStanceAngle),
                    new(footSwingAngle),
                    new(legSwingTimeWalkRatio),
                    new(legAccelDelta),
                    new(legAccelDeltaHeelstrike),
                    new(footEarlyStairVelocityForward),
                    new(footEarlyStairVelocityUp),
                    new(footEarlyStairPositionForward),
                    new(footEarlyStairPositionUp),
                    new(earlyStateChangeFalsePositive),
                });
            }
            // Written from the raw uint bounds, so these match From and To whenever at least one
            // record was read.
            gaitTable.Metadata.Add("from", DateUtils.DateTimeFromEpocSec(from));
            gaitTable.Metadata.Add("to", DateUtils.DateTimeFromEpocSec(to));

            Tables.Add(gaitTable);

        }

        
    }
}
