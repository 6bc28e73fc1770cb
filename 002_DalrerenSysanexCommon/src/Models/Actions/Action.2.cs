/*
 * Models device actions and converts them to and from their binary frames. Each Action wraps a
 * constant from BionicConstants, which supplies the name, numeric id, description and parameter
 * definitions. StartActionBuffer and StopActionBuffer build a frame of [ACTION_FAMILY, id low
 * byte, id high byte, flags], with serialized parameters added to start frames. ActionFromBuffer
 * parses a reply frame into an Action with its status, progress, reply bytes or error code. Both
 * factory methods and the parser send names ending in RTC_SET to RtcSetAction, which encodes the
 * time value and calibration itself.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;

using Dalreren.Sysanex.Common.Constants;
using Dalreren.Sysanex.Common.Utils;

namespace Dalreren.Sysanex.Common.Models.Actions
{
    /// <summary>
    /// Predefined action status codes
    /// </summary>
    public static class ActionStatus
    {
        /// <summary>
        /// Unknown status
        /// </summary>
        public static readonly uint Unknown = 0xFFFF;

        /// <summary>
        /// Action cancelled
        /// </summary>
        public static readonly uint Cancelled = BionicConstants.Instance.Common.FLAGS_ACTION_RET.CANCELLED;

        /// <summary>
        /// Action completed
        /// </summary>
        public static readonly uint Completed = BionicConstants.Instance.Common.FLAGS_ACTION_RET.COMPLETED;

        /// <summary>
        /// Action running
        /// </summary>
        public static readonly uint Running = BionicConstants.Instance.Common.FLAGS_ACTION_RET.RUNNING;

        /// <summary>
        /// Action completed with error
        /// </summary>
        public static readonly uint CompletedWithError = BionicConstants.Instance.Common.FLAGS_ACTION_RET.COMPLETED_WITH_ERROR;
    }

    /// <summary>
    /// Represents an action supported by the Sysanex device
    /// </summary>
    public class Action
    {
        /// <summary>
        /// This static field is set when the type is first used, so Manager.Instance.LoggerFactory
        /// must be usable by then. If creating the logger throws, the type fails to initialize and
        /// every later use of Action throws TypeInitializationException.
        /// </summary>
        protected static readonly ILogger<Action> logger = Manager.Instance.LoggerFactory.CreateLogger<Action>();
        private readonly Constant actionConstant;

        /// <summary>
        /// Set only by ActionFromBuffer for a Completed frame; otherwise it stays null.
        /// </summary>
        public byte[] Reply { get; protected set; }

        /// <summary>
        /// Gets the name of the action
        /// </summary>
        public string Name => actionConstant.Name;

        /// <summary>
        /// Gets the description of the action
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets the Id of the action
        /// </summary>
        public long Id => actionConstant.LongValue();

        /// <summary>
        /// Value between 0-100 representing action progress
        /// </summary>
        public ushort Progress { get; internal set; }

        /// <summary>
        /// Set only for a CompletedWithError frame, from the byte after the status; for every other
        /// status it stays 0.
        /// </summary>
        public uint ErrorCode { get; private set; }

        /// <summary>
        /// Gets the status of the action
        /// </summary>
        public long Status { get; internal set; } = 0xFFFF;

        /// <summary>
        /// Gets the status as a string
        /// </summary>
        /// <returns>String representing action status</returns>
        public string StatusAsString() {
            // Looks up the FLAGS_ACTION_RET constant whose value equals Status. If none matches,
            // it returns the number as text; the initial 0xFFFF reads as "65535".
            return BionicConstants.Instance.GetConstant("FLAGS_ACTION_RET", Status)?.Name ?? Status.ToString();
        }

        /// <summary>
        /// When the constant defines no parameters, each call returns a new empty list, so items
        /// added to it are lost.
        /// </summary>
        public List<Parameter> SupportedParameters => actionConstant.Parameters ?? new List<Parameter>();

        /// <summary>
        /// RtcSetAction ignores the name and always uses ACTION.RTC_SET. Its default parameters are
        /// replaced by the given array, and a null array makes it fall back to "now" and
        /// calibration 1.
        /// </summary>
        public static Action ActionFromConstantName(string constantName, object[] parameters = null)
        {
            if (constantName.AsSpan().EndsWith("RTC_SET"))
            {
                return new RtcSetAction
                {
                    Parameters = parameters
                };
            }
            return new Action(constantName, parameters);
        }

        public static Action ActionFromConstant(Constant constant, object[] parameters = null)
        {
            if (constant.Name.AsSpan().EndsWith("RTC_SET"))
            {
                return new RtcSetAction
                {
                    Parameters = parameters
                };
            }
            return new Action(constant, parameters);
        }

        protected Action(Constant constant, object[] parameters)
        {
            actionConstant = constant;
            Description = constant.Description;
            Parameters = parameters;
        }

        /// <summary>
        /// The prefix is added only when missing, so "RTC_SET" and "ACTION.RTC_SET" resolve to the
        /// same constant; an unknown name throws ArgumentException.
        /// </summary>
        protected Action(string actionName, object[] parameters)
        {
            if (!actionName.StartsWith("ACTION."))
                actionName = "ACTION." + actionName;
            actionConstant = BionicConstants.Instance.GetConstant(actionName);
            if (actionConstant == null)
                throw new ArgumentException("Unable to find action from:" + actionName.ToString());
            Description = actionConstant.Description;
            Parameters = parameters;
        }

        /// <summary>
        /// Gets or sets the parameters of the action
        /// </summary>
        public object[] Parameters { get; set; }

        /// <summary>
        /// Gets the binary representation of the action parameters
        /// </summary>
        /// <returns>Byte array representing the action parameters</returns>
        protected virtual byte[] GetActionParameters()
        {
            // Returns null rather than an empty array, so the start frame gets no parameter bytes.
            if (Parameters == null || Parameters.Length == 0)
                return null;
            var bytes = new List<byte>();
            for (var i = 0; i < Parameters.Length; i++)
            {
                var parameter = Parameters[i];
                // Values are matched to definitions by position: the i-th value is encoded with
                // the i-th definition's data type and length. There can't be more values than
                // SupportedParameters has entries.
                var protocolParameter = SupportedParameters[i];
                var tmp = DataTypeHelper.GetBytes(protocolParameter.DatatypeValue(), parameter, protocolParameter.Length);
                bytes.AddRange(tmp);
            }
            return bytes.ToArray();
        }

        public byte[] StartActionBuffer(bool notification = true)
        {
            var parameters = GetActionParameters();
            // Worked example: an action with Id 0x0123 and 8 parameter bytes gives a 12-byte
            // buffer [ACTION_FAMILY, 0x23, 0x01, flags, 8 bytes] on a little-endian host.
            var buffer = new byte[4 + (parameters != null ? parameters.Length : 0)];
            buffer[0] = BionicConstants.Instance.Common.CMD.ACTION_FAMILY;
            // The long Id is cut to its low 16 bits, and BitConverter uses host byte order to pick
            // the low and high bytes.
            buffer[1] = BitConverter.GetBytes((ushort)Id)[0];
            buffer[2] = BitConverter.GetBytes((ushort)Id)[1];
            // Notifications are on by default; passing false ORs in DISABLE_NOTIFICATION next to
            // START.
            buffer[3] = (byte)(BionicConstants.Instance.Common.FLAGS_ACTION.START
                                | (!notification ? BionicConstants.Instance.Common.FLAGS_ACTION.DISABLE_NOTIFICATION : 0));
            if (parameters != null)
            {
                Buffer.BlockCopy(parameters, 0, buffer, 4, parameters.Length);
            }
            return buffer;
        }


        /// <summary>
        /// A stop frame has the same 4-byte header with STOP and no parameters.
        /// </summary>
        public byte[] StopActionBuffer(bool notification = true)
        {
            var buffer = new byte[4];
            buffer[0] = BionicConstants.Instance.Common.CMD.ACTION_FAMILY;
            buffer[1] = BitConverter.GetBytes((ushort)Id)[0];
            buffer[2] = BitConverter.GetBytes((ushort)Id)[1];
            buffer[3] = (byte)(BionicConstants.Instance.Common.FLAGS_ACTION.STOP
                                | (!notification ? BionicConstants.Instance.Common.FLAGS_ACTION.DISABLE_NOTIFICATION : 0));
            return buffer;
        }

        /// <summary>
        /// Reads the frame starting at idx: the byte at idx is skipped, then come the 16-bit action
        /// id, the status byte, then progress or a return code, then data. Any exception, such as a
        /// buffer too short for the id and status, is logged and gives null.
        /// </summary>
        public static Action ActionFromBuffer(byte[] buffer, int idx = 0)
        {
            try
            {
                var actionId = BitConverter.ToUInt16(buffer, idx + 1);
                var action = ActionFromConstant(BionicConstants.Instance.GetConstant("ACTION", actionId));
                // The status comes from a single byte and is compared with the uint codes in
                // ActionStatus.
                action.Status = buffer[idx + 3];
                // A Running frame must include the progress byte; without it, the index error
                // reaches the outer catch and the method returns null.
                if (action.Status == ActionStatus.Running)
                    action.Progress = buffer[idx + 4];
                else if (action.Status == ActionStatus.Completed)
                {
                    try
                    {
                        // Completed always reports 100 percent progress, whatever bytes follow.
                        action.Progress = 100;
                        // If the frame ends at the status byte, Reply is set to null.
                        if (buffer.Length > idx + 4)
                        {
                            var rc = buffer[idx + 4];
                            if (rc == BionicConstants.Instance.Common.FLAGS_ACTION_RET_CODE.DATA)
                            {
                                // At most 4 data bytes are kept. Example: a 12-byte frame at idx 0
                                // gives min(7, 4) = 4 bytes copied from offset 5. A frame that
                                // ends right after the return code gives an empty array.
                                var datalen = Math.Min(buffer.Length - idx - 5, 4); // NOTE: Limited to 4 bytes
                                var value = new byte[datalen];
                                Buffer.BlockCopy(buffer, idx + 5, value, 0, datalen);
                                action.Reply = value;
                            }
                            else
                            {
                                // Any return code other than DATA is kept as a one-byte Reply.
                                action.Reply = [rc];
                            }
                        }
                        else
                            action.Reply = null;
                    }
                    catch (Exception ex)
                    {
                        logger.LogError(ex, "getting action result");
                    }
                }
                else if (action.Status != ActionStatus.Cancelled)
                {
                    // A Cancelled frame skips this whole block, leaving progress, reply and error
                    // code unchanged.
                    if (action.Status == ActionStatus.CompletedWithError)
                    {
                        try
                        {
                            action.Progress = 100;
                            action.ErrorCode = buffer[idx + 4];
                        }
                        catch (Exception ex)
                        {
                            logger.LogError(ex, "getting action result");
                            // If the error byte is missing, the error is logged and ErrorCode
                            // falls back to 0, while Status stays CompletedWithError.
                            action.ErrorCode = 0;
                        }
                    }
                    else
                    {
                        // Any status byte not listed in ActionStatus is replaced with Unknown
                        // (0xFFFF), so the raw value is lost.
                        action.Status = ActionStatus.Unknown;
                        logger.LogError("Unknown status.  This should not happen!");
                    }
                }
                return action;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "bad");
            }
            return null;
        }
    }

    public class RtcSetAction : Action
    {
        /// <summary>
        /// The defaults [0, 1] mean "use the current time" and calibration 1; the factory methods
        /// replace them with the caller's array, which may be null.
        /// </summary>
        public RtcSetAction() : base("ACTION.RTC_SET", [0u, 1u]) { }

        /// <summary>
        /// Bypasses SupportedParameters and always produces 8 bytes, whatever the constant defines.
        /// </summary>
        protected override byte[] GetActionParameters()
        {
            var calibration = 1U;
            var epoch = 0U;
            if (Parameters != null)
            {
                if (Parameters.Length > 0)
                    epoch = Convert.ToUInt32(Parameters[0]);

                if (Parameters.Length > 1)
                    calibration = Convert.ToUInt32(Parameters[1]);
            }

            // An epoch of 0 is replaced by the current whole seconds since 1970-01-01 UTC;
            // Convert.ToUInt32 rounds the fractional seconds to the nearest integer.
            if (epoch == 0)
                epoch = Convert.ToUInt32((DateTime.UtcNow - _epoch).TotalSeconds);

            var rtc = _epoch.AddSeconds(epoch);
            var logMsg = rtc.ToString("yyyy-MM-dd HH:mm:ss");
            logger.LogDebug($"RTC_SET epoc={epoch} ({logMsg}), calibration={calibration}");
            // Layout: 4 bytes of epoch seconds, then 4 bytes of calibration, each in host byte
            // order. Example: epoch 1000 with calibration 1 gives E8 03 00 00 01 00 00 00 on a
            // little-endian host.
            var epochBytes = BitConverter.GetBytes(epoch);
            var calibrationBytes = BitConverter.GetBytes(calibration);
            return [
                epochBytes[0],
                epochBytes[1],
                epochBytes[2],
                epochBytes[3],
                calibrationBytes[0],
                calibrationBytes[1],
                calibrationBytes[2],
                calibrationBytes[3],
            ];
        }

        /// <summary>
        /// The Unix epoch in UTC, used both to compute the current seconds and to format the debug
        /// log line.
        /// </summary>
        private static readonly DateTime _epoch = new(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    }
}
