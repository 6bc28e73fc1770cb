/*
 * Parses a device log dump into variable readings and log-message events, then publishes them as
 * report tables. UpdateWithBulk walks the byte buffer record by record. Each record starts with
 * 0xAA and a type byte, and when the 0xAA is missing the parser scans ahead to the next recognised
 * marker. A variable-header record stores a timestamp, interval and id list that later
 * variable-body records read, so a body only yields variables after a header. After parsing, the
 * earliest and latest record times become From and To, events are saved in the background when the
 * report has no Id, and Events, Variables and Settings tables plus a header summary are added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Dalreren.Sysanex.Common.Utils;
using Dalreren.Sysanex.Common.Constants;

namespace Dalreren.Sysanex.Common.Models.Reports
{
    /// <summary>
    /// Log report is the mother of all reports.  It contains not only variable update and events, but also metadata used
    /// for visualising reports in graphs and such.
    /// </summary>
	public class LogReport : TableReport
    {
		/// <summary>
		/// Filled only by UpdateWithBulk; parsed records are appended, so a second call would add
		/// to the same list.
		/// </summary>
		private readonly List<Variable> variables	= new List<Variable>();
		private readonly List<Event> events = new List<Event>();

		/// <summary>
		/// Returns the live list, not a copy, so callers that modify it change what the report
		/// holds.
		/// </summary>
		public List<Variable> GetVariables()
		{
			return variables;
		}

		public List<Event> GetEvents()
		{
			return events;
		}

		public LogReport() : base("DEVICE_REPORTS.LOG")
		{
			Description = "The mother of all reports, collecting log information";
		}

		
		/// <summary>
		/// Lets the base class handle the bulk first, then decodes it into variables and events and
		/// builds the tables from them.
		/// </summary>
		protected override void UpdateWithBulk(byte[] bulk)
		{

			base.UpdateWithBulk (bulk);
			// current index

			uint timestampS = 0;
			// These header fields outlive a single loop pass: a LOG_VARIABLE_HEADER record sets
			// them and every following LOG_VARIABLE_BODY uses them until the next header.
			uint systemTimes = 0;
			byte variableType = 0;
			ushort interval = 0;
			byte variableCount = 0;
			List<uint> variableIds = new List<uint>();

			// _from holds the time of the last decoded record, with -1 meaning none yet; _to
			// starts far in the future and max at 0 so the first real time replaces both.
			long _from = -1;
            long _to = 14964021973911; // far future
			long max = 0;

			int idx = 0;
			try
			{
                logger.LogDebug("Parsing log report");
				while (idx < bulk.Length)
				{
					int count = 0;
					// Resynchronisation: any byte other than 0xAA at a record start means the
					// stream is misaligned, so the bytes around it are traced and the parser scans
					// forward.
					if (bulk[idx] != 0xAA) {
						logger.LogTrace("buffer[{idx}]={bidx}, expected 0xAA", idx, bulk[idx]);

						int padding = 30;
						int from = Math.Max(idx - padding, 0);
						int to = Math.Min(idx + padding, bulk.Length - 1);
						// Dumps up to 30 bytes on each side of the bad byte for tracing; the window
						// is clamped so it ends at the last byte of the buffer.
						int outSize = to - from + 1;
						byte[] output = new byte[outSize];
						System.Buffer.BlockCopy(bulk, from, output, 0, outSize);
						logger.LogTrace("buffer[from:{from}, to:{to}] = {sbuff}", from, to, BitConverter.ToString(output));

						// The scan only accepts 0xAA followed by one of the four known record
						// types and stops 10 bytes before the end. If nothing matches, idx is left
						// at Length - 10 and the record read below starts there anyway.
						while (idx < bulk.Length - 10)
						{
							byte c = bulk[idx];
							byte c_peek = bulk[idx + 1];
							if (c == 0xAA &&
							(c_peek == BionicConstants.Instance.Common.SYSTEM.LOG_MESSAGE ||
							 c_peek == BionicConstants.Instance.Common.SYSTEM.LOG_VARIABLE ||
							 c_peek == BionicConstants.Instance.Common.SYSTEM.LOG_VARIABLE_BODY ||
							 c_peek == BionicConstants.Instance.Common.SYSTEM.LOG_VARIABLE_HEADER))
							{
								if (count > 0) {
									logger.LogWarning("** Padding:{padding}, idx:{idx}", count, idx);
								}

								break;
							}

							count++;
							idx++;

						}
					}

					byte d = bulk[idx];
					byte e = bulk[idx + 1];
					// idx now points just past the two-byte marker, at the record's payload.
					idx += 2;
					logger.LogTrace("{idx}/{len}", idx, bulk.Length);
	                if (d == 0xAA && e == BionicConstants.Instance.Common.SYSTEM.LOG_VARIABLE)
					{
						logger.LogTrace("LOG_VARIABLE");

						// LOG_VARIABLE payload: 4-byte seconds, 4-byte milliseconds, one flag byte
						// that is skipped, 4-byte variable id, then the value. BitConverter reads
						// these in the machine's byte order.
						uint timestampS1 = BitConverter.ToUInt32(bulk, idx);
						idx += 4;
						uint timestampMs = BitConverter.ToUInt32(bulk, idx);
						idx += 4;
						idx += 1; // BitField
						uint variableId = BitConverter.ToUInt32(bulk, idx);
						idx += 4;
						Variable variable = new Variable(variableId);

						// Only the sub-second part of the millisecond field is used, e.g. seconds
						// 1000 and ms 12345 give 1000 * 1000 + 345 = 1000345 ms.
						_from = timestampS1 * 1000L + (timestampMs % 1000);
						variable.Created = DateUtils.DateTimeFromEpocMs(_from);
						variable.PeripheralId = PeripheralId;
						variable.ClientId = ClientId;
						VariableType vt = VariableTypes.ById(variable.VariableTypeId);
						// An unknown type is logged with the next 4 bytes shown as the raw value
						// and the variable is dropped; the value width then falls back to 4 bytes.
						if (vt == null)
						{
							uint val = BitConverter.ToUInt32(bulk, idx);
							logger.LogError("Bad variableId {vid} 0x{vidx} value={value}", variableId, variableId.ToString("x"), val);
						}
						else
						{
							variable.Set(bulk, idx, 20);
							variables.Add(variable);
						}

						// Heuristic, is actually somethig like initial bytes + 4
						idx += GetDataSizeForVariableType(this,vt);
					}
					else if (d == 0xAA && e == BionicConstants.Instance.Common.SYSTEM.LOG_MESSAGE)
					{
						logger.LogTrace("LOG_MESSAGE");

						// Free-text log messages are stored as events of type ClientEventType.Log.
						Event logMessage = new Event {EventTypeId = (long)ClientEventType.Log, ClientId = ClientId, PeripheralId = PeripheralId};

						// LOG_MESSAGE payload: 4-byte seconds, 4-byte milliseconds, two unused
						// flag bytes, a one-byte length (0 to 255), then that many bytes of text.
						uint timestampS2 = BitConverter.ToUInt32(bulk, idx);
						idx += 4;
						uint timestampMs = BitConverter.ToUInt32(bulk, idx);
						idx += 4;

						_from = timestampS2 * 1000L + (timestampMs % 1000);
						logMessage.Created = DateUtils.DateTimeFromEpocMs(_from);

						// ReSharper disable once UnusedVariable
						byte bitfield1 = bulk[idx++];
						// ReSharper disable once UnusedVariable
						byte bitfield2 = bulk[idx++];
						byte len = bulk[idx++];

						string msg = EncodingUtils.GetString(bulk, idx, len);
						idx += len;
						logMessage.What = msg;
						events.Add(logMessage);
					}
					else if (d == 0xAA && e == BionicConstants.Instance.Common.SYSTEM.LOG_VARIABLE_HEADER)
					{
						logger.LogTrace("LOG_VARIABLE_HEADER");

						// LOG_VARIABLE_HEADER payload: seconds, system time, a type byte, a 2-byte
						// interval, a one-byte count, then count 4-byte variable ids that replace
						// the previous list.
						timestampS = BitConverter.ToUInt32(bulk, idx);
						idx += 4;
						systemTimes = BitConverter.ToUInt32(bulk, idx);
						idx += 4;
						variableType = bulk[idx++];
						interval = BitConverter.ToUInt16(bulk, idx);
						idx += 2;
						variableCount = bulk[idx++];
						variableIds = new List<uint>();
						for (int i = 0; i < variableCount; i++)
						{
							uint vid = BitConverter.ToUInt32(bulk, idx);
							idx += 4;
							variableIds.Add(vid);
						}
					}
					else if (d == 0xAA && e == BionicConstants.Instance.Common.SYSTEM.LOG_VARIABLE_BODY)
					{
						logger.LogTrace("LOG_VARIABLE_BODY");

						// The body's 2-byte field counts intervals from the header time; one value
						// per header id follows in header order. Without an earlier header the
						// count is 0 and nothing is read.
						ushort bit_field = BitConverter.ToUInt16(bulk, idx);
						idx += 2;
						for (int i = 0; i < variableCount && idx < bulk.Length; i++)
						{
							Variable variable2 = new Variable(variableIds[i]);
							// Every variable in one body gets the same time, e.g. seconds 100,
							// system time 2500, interval 50 and field 3 give 100000 + 500 + 150 =
							// 100650 ms.
							_from = timestampS * 1000L + (systemTimes % 1000) + interval * bit_field;
							variable2.Created = DateUtils.DateTimeFromEpocMs(_from);
							variable2.PeripheralId = PeripheralId;
							variable2.ClientId = ClientId;
							VariableType vt = VariableTypes.ById(variable2.VariableTypeId);

							if (vt == null)
							{
								uint val2 = BitConverter.ToUInt32(bulk, idx);
								logger.LogError("Bad variableId {vid} 0x{vidx} value={value}", variable2.VariableTypeId, variable2.VariableTypeId.ToString("x"), val2);

							}
							else
							{
								variable2.Set(bulk, idx, 20);
								variables.Add(variable2);
							}

							// Heuristic, is actually somethig like initial bytes + 4
							idx += GetDataSizeForVariableType(this, vt);
							logger.LogTrace("log variable body {idx}/{len}", idx, bulk.Length);

						}
					}
					else
					{
                        logger.LogDebug("LOG BOLLOCS!!!!!!");
						logger.LogError("This should not happen.  c={c}, c_peek={c_peek}, idx={idx}, bulk.length={bl}", d, e, idx, bulk.Length);
						// An unrecognised pair skips the time update and end check; the next pass
						// starts after the pair, where the 0xAA check realigns if needed.
						continue;
					}

					// _from is not reset between records, so a header record, which sets no time,
					// reapplies the previous record's time; that leaves the min and max unchanged.
					if (_from > 0) {
						_to = Math.Min(_from, _to);
						max = Math.Max (_from, max);
					}

					// Stops once fewer than 12 bytes remain, e.g. with 100 bytes the loop ends
					// when idx reaches 89.
					if (idx > bulk.Length - 12) {
                        logger.LogDebug("Done parsing");
						break;
					}
				}
			} catch (Exception ex) {
                // Any read past the end of the buffer lands here; parsing stops but everything
                // decoded so far is still saved and tabulated.
                logger.LogError(ex, "What the hell happened?");
			}

            logger.LogDebug("Done parsing log report");
			// With no records decoded, From comes from the far-future starting value and To from
			// 0.
			From = DateUtils.DateTimeFromEpocMs(_to);
			To = DateUtils.DateTimeFromEpocMs(max);
			Created = DateTime.UtcNow;
			// Only events are persisted, and only for a report without an Id.
			if (Id == null)
			{
                logger.LogDebug("Saving events and variable to db");
				SaveData();
			}

			var eventTable = new Table
			{
				Name = "Events",
			};
            eventTable.Columns.Add(new Table.Column { Title="at", DataType=typeof(DateTime) });
            eventTable.Columns.Add(new Table.Column { Title="timestamp" });
			eventTable.Columns.Add(new Table.Column { Title="eventType" });
			eventTable.Columns.Add(new Table.Column { Title="what" });
			eventTable.Columns.Add(new Table.Column { Title="peripheralId" });
			eventTable.Columns.Add(new Table.Column { Title="clientId" });

            foreach (Event e in events) {
                eventTable.Rows.Add(new List<Table.Cell>(6) { 
                    new Table.Cell( e.Created, e.Created.ToString("u") ),
                    new Table.Cell( DateUtils.DateTimeToEpocMs(e.Created) ),
            		new Table.Cell( ((ClientEventType)e.EventTypeId).ToString() ),
            		new Table.Cell( e.What ),
            		new Table.Cell( e.PeripheralId ),
            		new Table.Cell( e.ClientId )
				});
			}
			Tables.Add(eventTable);


			var variableTable = new Table
				{
					Name = "Variables",
				};
			variableTable.Columns.Add(new Table.Column { Title="at", DataType=typeof(DateTime) });
			variableTable.Columns.Add(new Table.Column { Title="timestamp" });
			variableTable.Columns.Add(new Table.Column { Title="variableType" });
			variableTable.Columns.Add(new Table.Column { Title="numValue" });
			variableTable.Columns.Add(new Table.Column { Title="stringValue" });
			variableTable.Columns.Add(new Table.Column { Title="isLogging" });
			variableTable.Columns.Add(new Table.Column { Title="isNotifying" });
			variableTable.Columns.Add(new Table.Column { Title="peripheralId" });
			variableTable.Columns.Add(new Table.Column { Title="clientId" });
			// Each row's stringValue is replaced with a readable name for error, activity and
			// device-state variables; others keep their own string value or "N/A".
			foreach (var v in variables)
			{
				VariableType vt = VariableTypes.ById(v.VariableTypeId);
                string stringValue = v.StringValue ?? "N/A";
		        if ( v.VariableTypeId == BionicConstants.Instance.Common.VAR.BASE_ERROR )
		        {
					// The error code is split into two constants joined by "|", with a fallback
					// name for whichever half cannot be resolved.
					Tuple<Constant, Constant> splitedCode = ErrorHelper.DismantleError(v.Get<ushort>());
					stringValue = (splitedCode?.Item1?.Name ?? "Unknown ERROR") + "|" + (splitedCode?.Item2?.Name ?? "Unknown ERROR_TYPE");
		        }
                else if (v.VariableTypeId == BionicConstants.Instance.Common.VAR.BASE_ACTIVITY)
                {
                    stringValue = BionicConstants.Instance.GetConstant("ACTIVITY", v.Get<ushort>())?.Name ?? "Unknown activity";
                }
                else if (v.VariableTypeId == BionicConstants.Instance.Common.VAR.BASE_DEVICE_STATE)
                {
                    stringValue = "STATE_UNKNOWN";
					// Device-state values 0 to 12 have names here; any other value stays
					// "STATE_UNKNOWN".
					switch (v.Get<uint>())
					{
						case 0:
							stringValue = "SHUTOFF";
							break;
					    case 1:
							stringValue = "HIBERNATE";
							break;
					    case 2:
							stringValue = "CALIBRATION";
							break;
					    case 3:
							stringValue = "NEUTRAL";
							break;
					    case 4:
							stringValue = "WALK";
							break;
					    case 5:
							stringValue = "STAIRS_UP";
							break;
					    case 6:
							stringValue = "STAIRS_DOWN";
							break;
					    case 7:
							stringValue = "RELAX";
							break;
					    case 8:
							stringValue = "CHAIR_EXIT";
							break;
					    case 9:
							stringValue = "MANUAL";
							break;
					    case 10:
							stringValue = "CHARGING";
							break;
					    case 11:
							stringValue = "RESET";
							break;
					    case 12:
							stringValue = "DRIVING";
							break;
					}
				}
				string vts = vt != null ? vt.Name : "N/A";
				// A failure building one row is logged and that variable is left out, but the
				// remaining rows are still added.
				try
				{
					variableTable.Rows.Add(
						new List<Table.Cell>(9) { 
							new Table.Cell(v.Created, v.Created.ToString("u")),
							new Table.Cell( DateUtils.DateTimeToEpocMs(v.Created) ),
							new Table.Cell( vts ),
							new Table.Cell( v.NumValue ),
							new Table.Cell( stringValue ),
							new Table.Cell( Convert.ToInt16(v.IsLogging) ),
							new Table.Cell( Convert.ToInt16(v.IsNotifying) ),
							new Table.Cell( v.PeripheralId ),
							new Table.Cell( v.ClientId )
						});
				}
				catch (Exception ex)
				{
					logger.LogError(ex, "Adding variable");
				}
			}
			Tables.Add(variableTable);

			//settings
			try
			{
                var settingsTable = new Table
				{
					Name = "Settings",
				};
				settingsTable.Columns.Add(new Table.Column { Title="at", DataType=typeof(DateTime) });
				settingsTable.Columns.Add(new Table.Column { Title="timestamp" });
                settingsTable.Columns.Add(new Table.Column { Title="variableType" });
                settingsTable.Columns.Add(new Table.Column { Title="numValue" });
                settingsTable.Columns.Add(new Table.Column { Title="stringValue" });
                settingsTable.Columns.Add(new Table.Column { Title="isLogging" });
                settingsTable.Columns.Add(new Table.Column { Title="isNotifying" });
                settingsTable.Columns.Add(new Table.Column { Title="peripheralId" });
                settingsTable.Columns.Add(new Table.Column { Title="clientId" });

				// Settings rows come from the peripheral's current variables, not from the parsed
				// log, filtered to the types the peripheral marks mandatory for the log report.
				List<Variable> vars = Peripheral?.Adapter?.VariableHandler?.CurrentVariables(PeripheralId);
				var mand = Peripheral?.MandatoryVariablesForReport(BionicConstants.Instance.Common.DEVICE_REPORTS.LOG);
				if (vars != null && mand != null)
				{
					foreach (Variable v in vars)
					{
						if (mand.Contains(v.VariableType))
						{
                            // The clientId cell here takes the current client's Id rather than the
                            // variable's own ClientId.
                            settingsTable.Rows.Add(new List<Table.Cell>(9) { 
                                new Table.Cell(v.Created, v.Created.ToString("u")),
                                new Table.Cell( DateUtils.DateTimeToEpocMs(v.Created) ),
                                new Table.Cell(v.VariableType != null ? v.VariableType.Name : "N/A"),
                                new Table.Cell(v.NumValue),
                                new Table.Cell(v.StringValue ?? "N/A"),
                                new Table.Cell(Convert.ToInt16(v.IsLogging)),
                                new Table.Cell(Convert.ToInt16(v.IsNotifying)),
                                new Table.Cell(v.PeripheralId),
                                new Table.Cell(Manager.Instance.CurrentClient.Id)
							});
						}
					}
				}

				// Added only if everything above succeeded; any exception in this block, including
				// a null current client, drops the whole Settings table and is logged as a
				// warning.
				Tables.Add(settingsTable);
			} catch (Exception ex) {
                logger.LogWarning(ex, "Unable to add current variables.  That could be ok though");	
			}

            logger.LogDebug("Setting reportData");
			// Records the values of the last header seen, or zeros and an empty id list when the
			// log had none.
			ReportData.Add("variables_header", new Dictionary<string, object>
				{
					{"timestamp",timestampS},
					{"system_time", systemTimes},
					{"log_type", variableType},
					{"log_interval", interval},
					{"variable_count", variableCount},
					{"variable_ids", variableIds},
				});
		}

		/// <summary>
		/// Tricksy little fetchers
		/// </summary>
		/// <param name="report">Report.</param>
		/// <param name="vt">Vt.</param>
        /// <returns></returns>
		public static int GetDataSizeForVariableType(LogReport report, VariableType vt)
		{
			// For reasons unknown to us devices not older than 2016 sends integers 
			// for everything
			if (vt == null)
				return 4;

			// Peripheral ids starting with "8888" use the type's exact data size.
			if (report?.PeripheralId?.StartsWith("8888") == true)
				return vt.DataSize;

			// Other peripherals use 8 bytes for sizes of 8 or more and 4 otherwise, e.g. a 2-byte
			// type advances 4 bytes and a 16-byte type advances 8.
			return vt.DataSize >= 8 ? 8 : 4;
		}

        /// <summary>
        /// Called only after parsing has finished, so the events list is complete when the
        /// background task reads it.
        /// </summary>
        private void SaveData()
        {
            // Runs in the background and is not awaited, so the report returns before the save
            // finishes and a failure is logged in the background. Events are only added when a
            // context is returned.
            Task.Run(() =>
            {
                try
                {
                    // When no context is returned, nothing is saved and nothing is logged.
                    var db = Manager.Instance.GetContext();
                    if (db != null)
                    {
                        logger.LogInformation("Saving log report data to db");
                        // Only the parsed events are stored here; parsed variables are not written
                        // by this method.
                        db.Events.AddRange(events);
                        db.SaveChanges();
                        logger.LogInformation("Saving log report data to db...done");
                    }
                }
                catch (Exception ex)
                {
                    logger.LogError(ex, "Saving log report data to db failed");
                }
            });
        }

    }
}
