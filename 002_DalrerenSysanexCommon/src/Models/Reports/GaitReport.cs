/*
 * Decodes a gait-report bulk into one "Gait" table with one row per fixed 49-byte sample. A packed
 * flag byte is split into a state and three booleans, and the other sensor values are read as
 * integers in the machine's byte order. From and To start at sentinel dates (year 3000 and year 1)
 * and are replaced by the earliest and latest sample times only when at least one sample was read.
 * A null buffer is still passed to the base UpdateWithBulk, then logged, and no table is added.
 */
using Microsoft.Extensions.Logging;
using Dalreren.Sysanex.Common.Utils;

namespace Dalreren.Sysanex.Common.Models.Reports;

public class GaitReport : TableReport
{
    public GaitReport() : base("DEVICE_REPORTS.GAIT")
    {
    }

    protected override void UpdateWithBulk(byte[]? buffer)
    {
        base.UpdateWithBulk(buffer);
        if (buffer == null)
        {
            logger.LogWarning("Report contains no data!");
            return;
        }

        Created = DateTime.UtcNow;
        // These sentinels stay in place only when no sample is read, because From and To are
        // overwritten below only when minTime <= maxTime.
        From = new DateTime(3000, 1, 1);
        To = new DateTime(1, 1, 1);
        TableReport.Table table = new TableReport.Table
        {
            Name = "Gait",
        };

        // There are twenty columns, declared in the same order as the twenty cells each row adds
        // below.
        table.Columns.Add(new Table.Column { Title = "at", DataType = typeof(DateTime) });
        table.Columns.Add(new Table.Column { Title = "baseDeviceState" });
        table.Columns.Add(new Table.Column { Title = "uTurnDetected" });
        table.Columns.Add(new Table.Column { Title = "curbDetected" });
        table.Columns.Add(new Table.Column { Title = "earlyStateDetected" });
        table.Columns.Add(new Table.Column { Title = "legStrideTime" });

        table.Columns.Add(new Table.Column { Title = "legSpeed" });
        table.Columns.Add(new Table.Column { Title = "footJointAngle" });
        table.Columns.Add(new Table.Column { Title = "legSurfaceAngle" });
        table.Columns.Add(new Table.Column { Title = "legFilteredSurfaceAngle" });
        table.Columns.Add(new Table.Column { Title = "footStanceAngle" });
        table.Columns.Add(new Table.Column { Title = "footSwingAngle" });
        table.Columns.Add(new Table.Column { Title = "legSwingTimeWalkRatio" });

        table.Columns.Add(new Table.Column { Title = "legAccelDelta" });
        table.Columns.Add(new Table.Column { Title = "legAccelDeltaHeelstrike" });
        table.Columns.Add(new Table.Column { Title = "footEarlyStairVelocityForward" });
        table.Columns.Add(new Table.Column { Title = "footEarlyStairVelocityUp" });
        table.Columns.Add(new Table.Column { Title = "footEarlyStairPositionForward" });
        table.Columns.Add(new Table.Column { Title = "footEarlyStairPositionUp" });

        table.Columns.Add(new Table.Column { Title = "earlyStateChangeFalsePositive" });

        var idx = 0;
        var minTime = uint.MaxValue;
        var maxTime = 0u;

        // Each sample is 49 bytes, so the loop runs while at least 49 bytes remain (idx < Length -
        // 48). For example, a 98-byte buffer gives samples at offsets 0 and 49 and stops at 98. A
        // trailing partial sample is ignored.
        while (buffer != null && idx < buffer.Length - 48)
        {
            var time = BitConverter.ToUInt32(buffer, idx);
            idx += 4;
            var f1 = buffer[idx++];
            // The flag byte packs the STATE value in bits 0-4, u-turn in bit 5, curb in bit 6 and
            // early in bit 7. For example, 0xA3 (163) gives state 3, uTurn true, curb false and
            // early true.
            var baseState = (STATE)(f1 & 31);
            var uTurn = (f1 & 32) > 0;
            var curb = (f1 & 64) > 0;
            var early = (f1 & 128) > 0;
            var legStrideTime = BitConverter.ToInt16(buffer, idx);
            idx += 2;
            var legSpeed = BitConverter.ToInt16(buffer, idx);
            idx += 2;
            var footJointAngle = BitConverter.ToInt32(buffer, idx);
            idx += 4;
            var legSurfaceAngle = BitConverter.ToInt32(buffer, idx);
            idx += 4;
            var legFilteredSurfaceAngle = BitConverter.ToInt32(buffer, idx);
            idx += 4;
            var footStanceAngle = BitConverter.ToInt16(buffer, idx);
            idx += 2;
            var footSwingAngle = BitConverter.ToInt16(buffer, idx);
            idx += 2;
            var legSwingTimeWalkRatio = buffer[idx++];

            // The fields read so far span 26 bytes; this second group adds 22 more and the
            // trailing ESD_STATE byte makes 49.
            ushort legAccelDelta = BitConverter.ToUInt16(buffer, idx);
            idx += 2;
            var legAccelDeltaHeelstrike = BitConverter.ToUInt32(buffer, idx);
            idx += 4;
            var footEarlyStairVelocityForward = BitConverter.ToInt32(buffer, idx);
            idx += 4;
            var footEarlyStairVelocityUp = BitConverter.ToInt32(buffer, idx);
            idx += 4;
            var footEarlyStairPositionForward = BitConverter.ToInt32(buffer, idx);
            idx += 4;
            var footEarlyStairPositionUp = BitConverter.ToInt32(buffer, idx);
            idx += 4;

            // Like STATE above, the raw byte is cast without a range check, so an undefined value
            // still yields an ESD_STATE holding that number.
            var earlyStateChangeFalsePositive = (ESD_STATE)buffer[idx++];
            minTime = Math.Min(time, minTime);
            maxTime = Math.Max(time, maxTime);
            var time1 = DateUtils.DateTimeFromEpocSec(time);
            table.Rows.Add(
            [
                new Table.Cell(time1, time1.ToString("u")),
                new Table.Cell(baseState),
                new Table.Cell(uTurn),
                new Table.Cell(curb),
                new Table.Cell(early),
                new Table.Cell(legStrideTime),
                new Table.Cell(legSpeed),
                new Table.Cell(footJointAngle),
                new Table.Cell(legSurfaceAngle),
                new Table.Cell(legFilteredSurfaceAngle),
                new Table.Cell(footStanceAngle),
                new Table.Cell(footSwingAngle),
                new Table.Cell(legSwingTimeWalkRatio),

                new Table.Cell(legAccelDelta),
                new Table.Cell(legAccelDeltaHeelstrike),
                new Table.Cell(footEarlyStairVelocityForward),
                new Table.Cell(footEarlyStairVelocityUp),
                new Table.Cell(footEarlyStairPositionForward),
                new Table.Cell(footEarlyStairPositionUp),

                new Table.Cell(earlyStateChangeFalsePositive)
            ]);
        }

        // These metadata entries are added even when no sample was read. In that case "from" comes
        // from uint.MaxValue and "to" from 0, while From and To keep their sentinels.
        table.Metadata.Add("from", DateUtils.DateTimeFromEpocSec(minTime));
        table.Metadata.Add("to", DateUtils.DateTimeFromEpocSec(maxTime));
        if (minTime <= maxTime)
        {
            From = DateUtils.DateTimeFromEpocSec(minTime);
            To = DateUtils.DateTimeFromEpocSec(maxTime);
        }

        Tables.Add(table);
    }
}
