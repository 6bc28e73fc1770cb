/*
 * Turns a binary device log into events and variables, then presents them as report tables.
 * UpdateWithBulk walks the buffer record by record: each record starts with 0xAA and a type byte,
 * and it is decoded as a single variable, a text message, a variable header, or a variable body.
 * Header records set shared state (timestamp, interval, variable ids) that later body records
 * read. The earliest and latest record times become From and To, and new reports have their events
 * saved in the background. Events, Variables and Settings tables and a header summary in
 * ReportData are built last. GetDataSizeForVariableType gives the byte width of each value slot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Dalreren.Sysanex.Common.Constants;
using Dalreren.Sysanex.Common.Interfaces;
using Microsoft.EntityFrameworkCore;
using Dalreren.Sysanex.Common.Utils;


namespace Dalreren.Sysanex.Common.Models.Reports
{
    using Microsoft.Extensions.Logging;

    /// <summary>
    /// ReSharper disable InconsistentNaming
    /// </summary>
    public class LogReport: TableReport
    {
        /// <summary>
        /// Filled by UpdateWithBulk from LOG_VARIABLE and LOG_VARIABLE_BODY records. It is never
        /// cleared, so parsing a second bulk adds to the variables already held.
        /// </summary>
        private readonly List<Variable> variables = new List<Variable>();
        private readonly List<Event> events = new List<Event>();

        /// <summary>
        /// Returns the list instance the parser appends to, not a copy.
        /// </summary>
        public List<Variable> GetVariables()
        {
            return variables;
        }

        /// <summary>
        /// Returns the same events list that SaveData hands to the database context.
        /// </summary>
        public List<Event> GetEvents()
        {
            return events;
        }

        public LogReport() : base("DEVICE_REPORTS.LOG")
        {
            Description = "The mother of all reports, collecting log information";                  
        }


        /// <summary>
        /// Calls the base update first, then parses the bulk. Parsing ends at the end of the buffer
        /// or on any exception. The tables and ReportData are built in either case from whatever
        /// records were decoded before that point.
        /// </summary>
        protected override void UpdateWithBulk(byte[] bulk)
        {
            base.UpdateWithBulk(bulk);

            // These hold the most recent LOG_VARIABLE_HEADER and are reused by every following
            // body record until the next header. If a body comes before any header, variable_count
            // is 0 and the body yields no variables.
            UInt32 timestamp = 0;
            UInt32 system_time = 0;
            byte log_type = 0;
            UInt16 log_interval = 0;
            byte variable_count = 0;
            var variable_ids = new List<UInt32>();

            // Log stuff
            long low = -1;
            // low2 starts high and high2 at zero, so the first timed record sets both. If no
            // record is decoded, From and To are built from these starting values.
            long low2 = 14964021973911;
            long high2 = 0;
            int idx = 0;

            try
            {
                logger.LogDebug("Parsing log report");
                while (idx < bulk.Length)
                {
                    int padding = 0;
                    // The parser is not at a record marker, so it scans forward for 0xAA followed
                    // by one of the four known type codes. The scan stops 10 bytes before the end,
                    // and padding counts the skipped bytes.
                    if (bulk[idx] != 0xaa)
                    {
                        logger.LogTrace("buffer[{idx}]={bidx}, expected 0xAA", idx, bulk[idx]);
                        int DEBUG_RANGE = 30;
                        // Logs up to 30 bytes on each side of the bad position, clamped to the
                        // buffer. Example: idx=10 in a 100-byte buffer gives from=0, to=40,
                        // len=41.
                        int from = Math.Max(idx-DEBUG_RANGE, 0);
                        int to = Math.Min(idx + DEBUG_RANGE, bulk.Length - 1);
                        int len = to - from + 1;
                        var tmp = new byte[len];
                        Buffer.BlockCopy(bulk, from, tmp, 0, len) ;
                        logger.LogTrace("buffer[from:{from}, to:{to}] = {sbuff}", from, to, BitConverter.ToString(tmp));
                        while (idx < bulk.Length - 10 )
                        {
                            // lets find next log message.
                            var b = bulk[idx];
                            var b2 = bulk[idx+1];
                            if (
                                b == 0xaa &&
                                (
                                    b2 == BionicConstants.Instance.Common.SYSTEM.LOG_MESSAGE ||
                                    b2 == BionicConstants.Instance.Common.SYSTEM.LOG_VARIABLE ||
                                    b2 == BionicConstants.Instance.Common.SYSTEM.LOG_VARIABLE_BODY ||
                                    b2 == BionicConstants.Instance.Common.SYSTEM.LOG_VARIABLE_HEADER

                                )
                               )
                            {
                                if (padding > 0)
                                {
                                    logger.LogWarning("** Padding:{padding}, idx:{idx}", padding, idx);
                                }
                                break;
                            }
                            padding++;
                            idx++;
                        }
                    }
                    // Reads the marker and type byte and steps past them. If the scan above found
                    // no marker, these bytes are read anyway and fall through to the
                    // unknown-record branch.
                    var c = bulk[idx];
                    var c_peek = bulk[idx+1];
                    idx += 2;

                    logger.LogTrace("{idx}/{len}", idx, bulk.Length);

                    // META_LOG_VARIABLE ------------------------------------------------------
                    if (c == 0xaa && c_peek == BionicConstants.Instance.Common.SYSTEM.LOG_VARIABLE)
                    {
                        logger.LogTrace("LOG_VARIABLE");
                        var timestamp1 = BitConverter.ToUInt32(bulk, idx);
                        idx += 4;
                        var system_time2 = BitConverter.ToUInt32(bulk, idx);
                        idx += 4;
                        var log_type2 = bulk[idx++];
                        var variable_id = BitConverter.ToUInt32(bulk, idx);
                        idx += 4;
                        var v0 = new Variable(variable_id);
                        // Seconds become milliseconds, with system time modulo 1000 as the
                        // millisecond part. Example: timestamp1=1000 and system_time2=12345 give
                        // 1000000+345=1000345.
                        low = timestamp1 * 1000L + (system_time2 % 1000);
                        
                        v0.Created = DateUtils.DateTimeFromEpocMs(low);
                        v0.PeripheralId = this.PeripheralId;
                        v0.ClientId = ClientId;
                        var vt = VariableTypes.ById(v0.VariableTypeId);
                        // An unknown type is logged with the next 4 bytes and not kept. idx still
                        // advances by 4, because GetDataSizeForVariableType returns 4 for null.
                        if (vt == null )
                        {
                            var garbage = BitConverter.ToUInt32(bulk, idx);
                            logger.LogError("Bad variableId {vid} 0x{vidx} value={value}", 
                                variable_id, variable_id.ToString("x"), garbage);
                        }
                        else
                        {
                            v0.Set(bulk, idx, 20);
                            variables.Add(v0);
                        }
                        // The slot width comes from GetDataSizeForVariableType, which can differ
                        // from the variable's own size.
                        idx += GetDataSizeForVariableType(this, vt);
                        
                    }
                    // META_EVENT  ------------------------------------------------------------
                    else if (c == 0xaa && c_peek == BionicConstants.Instance.Common.SYSTEM.LOG_MESSAGE)
                    {
                        logger.LogTrace("LOG_MESSAGE");

                        var ev = new Event
                        {
                            EventTypeId = (long)ClientEventType.Log,
                            ClientId = ClientId,
                            PeripheralId = PeripheralId
                        };
                        long timestamp1 = BitConverter.ToUInt32(bulk, idx);
                        idx += 4;
                        long system_time2 = BitConverter.ToUInt32(bulk, idx);
                        idx += 4;
                        low = 1000 * timestamp1 + (system_time2 % 1000);
                        ev.Created = DateUtils.DateTimeFromEpocMs(low);

                        idx++;idx++; //length & reserved
                        // The length is a single byte, so a message holds at most 255 bytes.
                        var len = bulk[idx++];
                        var mess = EncodingUtils.GetString(bulk, idx, (int)len);
                        
                        idx+=len;
                        

                        ev.What = mess;
                        events.Add(ev);
                    }
                    // META_LOG_VARIABLE_HEADER ------------------------------------------------
                    else if (c == 0xaa && c_peek == BionicConstants.Instance.Common.SYSTEM.LOG_VARIABLE_HEADER)
                    {
                        logger.LogTrace("LOG_VARIABLE_HEADER");
                        timestamp = BitConverter.ToUInt32(bulk, idx);
                        idx += 4;
                        system_time = BitConverter.ToUInt32(bulk, idx);
                        idx += 4;
                        log_type = bulk[idx++];
                        log_interval = BitConverter.ToUInt16(bulk, idx);
                        idx += 2;
                        variable_count = bulk[idx++];

                        // A new list is assigned rather than cleared, so each header gets its own
                        // id list in ReportData.
                        variable_ids = new List<UInt32>();
                        for (int i = 0; i < variable_count; i++)
                        {
                            var vid = BitConverter.ToUInt32(bulk, idx);
                            idx += 4;
                            variable_ids.Add(vid);
                        }
                    }
                    // META_LOG_VARIABLE_BODY -------------------------------------------------
                    else if (c == 0xaa && c_peek == BionicConstants.Instance.Common.SYSTEM.LOG_VARIABLE_BODY)
                    {
                        logger.LogTrace("LOG_VARIABLE_BODY");
                        UInt16 time_offset = BitConverter.ToUInt16(bulk, idx);
                        idx += 2;

                        for (int ii = 0; ii < variable_count && idx < bulk.Length; ii++)
                        {
                            var v0 = new Variable(variable_ids[ii]);
                            // Time is the header time plus interval times offset. Example:
                            // timestamp=1000, system_time=2500, log_interval=10, time_offset=3
                            // give 1000000+500+30=1000530 ms.
                            low = timestamp * 1000L + (system_time % 1000) + log_interval * time_offset;
                            v0.Created = DateUtils.DateTimeFromEpocMs(low);
                            v0.PeripheralId = this.PeripheralId;
                            v0.ClientId = ClientId;
                            var vt = VariableTypes.ById(v0.VariableTypeId);
                            if (vt == null)
                            {
                                var garbage = BitConverter.ToUInt32(bulk, idx);
                                logger.LogError("Bad variableId {vid} 0x{vidx} value={value}", v0.VariableTypeId,
                                    v0.VariableTypeId.ToString("x"), garbage);
                            }
                            else
                            {
                                v0.Set(bulk, idx, 20);
                                variables.Add(v0);
                            }
                            // Each slot is skipped by its computed width, even for unknown types,
                            // so the following ids stay aligned only if that width matches the
                            // device's layout.
                            idx += GetDataSizeForVariableType(this, vt);
                            logger.LogTrace("log variable body {idx}/{len}", idx, bulk.Length);
                        }


                    }
                    else
                    {
                        logger.LogDebug("LOG BOLLOCS!!!!!!");
                        // An unrecognised type byte is logged. continue skips both the time range
                        // update and the end check, and the next pass resyncs from idx, which is
                        // already two bytes further on.
                        logger.LogError("This should not happen.  c={c}, c_peek={c_peek}, idx={idx}, bulk.length={bl}",
                            c, c_peek, idx, bulk.Length);
                        continue;
                    }

                    // low is not reset per record. A header record therefore re-applies the
                    // previous record's time, which leaves the min/max unchanged.
                    if (low > 0)
                    {
                        low2 = Math.Min(low, low2);
                        high2 = Math.Max(low, high2);
                    }



                    // Stops once fewer than 12 bytes are left after idx. Example: a 100-byte bulk
                    // stops at idx 89, since 89 > 88.
                    if (idx > bulk.Length - 12)
                    {
                        logger.LogDebug("Done parsing");
                        break;
                    }

                }
            }
            catch (Exception e)
            {
                logger.LogError(e, "What the hell happened?");
            }

            logger.LogDebug("Done parsing log report");
            // The report's time span covers the earliest and latest decoded record times.
            From = DateUtils.DateTimeFromEpocMs(low2);
            To = DateUtils.DateTimeFromEpocMs(high2);
            Created = DateTime.UtcNow;

            // Only reports without an Id save data. SaveData starts a background task, so this
            // method continues before the save finishes.
            if (Id == null)
            {
                logger.LogDebug("Saving events and variable to db");
                SaveData();
            }

            // Special variables
            var eventTable = new Table {Name = "Events"};
            eventTable.Columns.Add(new Table.Column {Title = "at", DataType = typeof(DateTime)});
            
            eventTable.Columns.Add(new Table.Column {Title = "timestamp"});
            eventTable.Columns.Add(new Table.Column {Title = "eventType"});
            eventTable.Columns.Add(new Table.Column {Title = "what"});
            eventTable.Columns.Add(new Table.Column {Title = "peripheralId"});
            eventTable.Columns.Add(new Table.Column {Title = "clientId"});

            foreach (var e in events)
            {
                eventTable.Rows.Add([
                    new Table.Cell(e.Created, e.Created.ToString("u")),
                    new Table.Cell((long)DateUtils.DateTimeToEpocMs(e.Created)),
                    new Table.Cell(((ClientEventType) e.EventTypeId).ToString()),
                    new Table.Cell(e.What),
                    new Table.Cell(e.PeripheralId),
                    new Table.Cell(e.ClientId),
                ]);
            }

            Tables.Add(eventTable);

            var variablesTable = new Table { Name = "Variables"};
            variablesTable.Columns.Add(new Table.Column {Title = "at", DataType = typeof(DateTime)});
            variablesTable.Columns.Add(new Table.Column {Title = "timestamp"});
            variablesTable.Columns.Add(new Table.Column {Title = "variableType"});
            variablesTable.Columns.Add(new Table.Column {Title = "numValue"});
            variablesTable.Columns.Add(new Table.Column {Title = "stringValue"});
            variablesTable.Columns.Add(new Table.Column {Title = "isLogging"});
            variablesTable.Columns.Add(new Table.Column {Title = "isNotifying"});
            variablesTable.Columns.Add(new Table.Column {Title = "peripheralId"});
            variablesTable.Columns.Add(new Table.Column {Title = "clientId"});

            foreach (var v in variables)
            {
                // The type name comes from the same lookup used while parsing; values without a
                // match show "N/A".
                var variableType = VariableTypes.ById(v.VariableTypeId);
                var stringValue = v.StringValue ?? "N/A";
                // Three variable types get decoded text in place of StringValue: error code split
                // into error and error type, activity constant name, and a numbered device state.
                if (v.VariableTypeId == (long)(ulong)BionicConstants.Instance.Common.VAR.BASE_ERROR)
                {
                    // DismantleError returns a pair. Either half may be null, and each null half
                    // falls back to its own "Unknown" text.
                    var error = ErrorHelper.DismantleError(v.Get<ushort>());
                    stringValue = (error?.Item1?.Name ?? "Unknown ERROR") + "|" + (error?.Item2?.Name ?? "Unknown ERROR_TYPE");
                }
                else if (v.VariableTypeId == (long)(ulong)BionicConstants.Instance.Common.VAR.BASE_ACTIVITY)
                {
                    stringValue = BionicConstants.Instance.GetConstant("ACTIVITY", (long)v.Get<ushort>())?.Name ?? "Unknown activity";
                }
                else if (v.VariableTypeId == (long)(ulong)BionicConstants.Instance.Common.VAR.BASE_DEVICE_STATE)
                {
                    // Device state numbers 0 to 12 map to fixed names, and any other value shows
                    // STATE_UNKNOWN.
                    stringValue = v.Get<uint>() switch
                    {
                        0 => "SHUTOFF",
                        1 => "HIBERNATE",
                        2 => "CALIBRATION",
                        3 => "NEUTRAL",
                        4 => "WALK",
                        5 => "STAIRS_UP",
                        6 => "STAIRS_DOWN",
                        7 => "RELAX",
                        8 => "CHAIR_EXIT",
                        9 => "MANUAL",
                        10 => "CHARGING",
                        11 => "RESET",
                        12 => "DRIVING",
                        _ => "STATE_UNKNOWN"
                    };
                }
                var vt = variableType != null ? variableType.Name : "N/A";
                // Each row is added in its own try, so one failing variable is logged and the
                // remaining rows are still added.
                try
                {
                    variablesTable.Rows.Add([
                        new Table.Cell(v.Created, v.Created.ToString("u")),
                        new Table.Cell((long)DateUtils.DateTimeToEpocMs(v.Created)),
                        new Table.Cell(vt),
                        new Table.Cell(v.NumValue),
                        new Table.Cell(stringValue),
                        new Table.Cell(Convert.ToInt16(v.IsLogging)),
                        new Table.Cell(Convert.ToInt16(v.IsNotifying)),
                        new Table.Cell(v.PeripheralId),
                        new Table.Cell(v.ClientId),
                    ]);
                }
                catch (Exception e)
                {
                    logger.LogError(e, "Adding variable");
                }
            }

            Tables.Add(variablesTable);

            // this should only be the current variables of the device.
            try
            {
                // The table lists the peripheral's current variables, kept only where their type
                // is in the mandatory list for the log report. Any exception here skips the whole
                // table with a warning.
                var settingsTable = new Table { Name = "Settings"};
                settingsTable.Columns.Add(new Table.Column {Title = "at", DataType = typeof(DateTime)});
                settingsTable.Columns.Add(new Table.Column {Title = "timestamp"});
                settingsTable.Columns.Add(new Table.Column {Title = "variableType"});
                settingsTable.Columns.Add(new Table.Column {Title = "numValue"});
                settingsTable.Columns.Add(new Table.Column {Title = "stringValue"});
                settingsTable.Columns.Add(new Table.Column {Title = "isLogging"});
                settingsTable.Columns.Add(new Table.Column {Title = "isNotifying"});
                settingsTable.Columns.Add(new Table.Column {Title = "peripheralId"});
                settingsTable.Columns.Add(new Table.Column {Title = "clientId"});

                // Any null link among Peripheral, Adapter and VariableHandler yields null. The
                // table is then added with columns but no rows.
                var cv = Peripheral?.Adapter?.VariableHandler?.CurrentVariables(PeripheralId);

                var mv = Peripheral?.MandatoryVariablesForReport(BionicConstants.Instance.Common.DEVICE_REPORTS.LOG);


                if (cv != null && mv != null)
                {
                    foreach (var v in cv)
                    {
                        if (mv.Contains(v.VariableType))
                        {
                            settingsTable.Rows.Add([
                        new Table.Cell(v.Created, v.Created.ToString("u")),
                        new Table.Cell((long)DateUtils.DateTimeToEpocMs(v.Created)),
                        new Table.Cell(v.VariableType != null ? v.VariableType.Name : "N/A"),
                        new Table.Cell(v.NumValue),
                        new Table.Cell(v.StringValue ?? "N/A"),
                        new Table.Cell(Convert.ToInt16(v.IsLogging)),
                        new Table.Cell(Convert.ToInt16(v.IsNotifying)),
                        new Table.Cell(v.PeripheralId),
                        new Table.Cell(Manager.Instance.CurrentClient.Id),
                            ]);
                        }
                    }
                }

                Tables.Add(settingsTable);
            }
            catch (Exception e)
            {
                logger.LogWarning(e, "Unable to add current variables.  That could be ok though");
            }

            logger.LogDebug("Setting reportData");
            // These are the values of the last header parsed, or zero and an empty list if none
            // was seen.
            ReportData.Add("variables_header", new Dictionary<string, object>
            {
                {"timestamp", timestamp},
                {"system_time", system_time},
                {"log_type", log_type},
                {"log_interval", log_interval},
                {"variable_count", variable_count},
                {"variable_ids", variable_ids}
            });

            return;

        }

        /// <summary>
        /// Gives the byte width of a value slot. A null type gives 4. A report whose PeripheralId
        /// starts with "8888" uses the type's exact DataSize. Otherwise sizes under 8 fill a 4-byte
        /// slot and larger ones 8. Example: DataSize 2 gives 4, and DataSize 8 gives 8.
        /// </summary>
        public static int GetDataSizeForVariableType(LogReport report, VariableType vt)
        {
            if (vt == null)
            {
                return 4;
            }

            if (report != null && report.PeripheralId?.StartsWith("8888") == true)
            {
                return vt.DataSize;
            }

            if (vt.DataSize < 8)
            {
                return 4;
            }

            return 8;
        }

        /// <summary>
        /// Runs on a pool thread and is not awaited. Only the events list is added to the context.
        /// A null context saves nothing, and failures are only logged.
        /// </summary>
        private void SaveData()
        {
            Task.Run(()=>
            {
                try
                {
                    var context = Manager.Instance.GetContext();
                    if (context != null)
                    {
                        logger.LogInformation("Saving log report data to db");
                        context.Events.AddRange(events);
                        context.SaveChanges();
                        logger.LogInformation("Saving log report data to db...done");

                    }
                }
                catch (Exception e)
                {
                    logger.LogError(e, "Saving log report data to db failed");
                }
            });
        }
    }

}
