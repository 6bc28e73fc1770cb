/*
 * Represents a device action named by an ACTION constant. It builds start and stop command buffers
 * laid out as family byte, 16-bit action id, flag byte, then encoded parameters, and it parses
 * reply buffers back into an Action with status, progress, reply bytes or error code. RtcSetAction
 * replaces the generic parameter encoding with epoch seconds and a calibration value.
 */
using System.Text;

using Microsoft.Extensions.Logging;

using Dalreren.Sysanex.Common.Constants;
using Dalreren.Sysanex.Common.Enums;
using Dalreren.Sysanex.Common.Utils;

using BConst = Dalreren.Sysanex.Common.Constants.BionicConstants;

namespace Dalreren.Sysanex.Common.Models.Actions;

public class Action
{
    protected static readonly ILogger<Action> logger = Manager.Instance.LoggerFactory.CreateLogger<Action>();

    private readonly Constant actionConstant;

    public byte[]? Reply { get; protected set; }

    public string Name => actionConstant.Name;
    public string? Description { get; set; }
    public long Id => actionConstant.LongValue();

    /// <summary>
    /// Defaults to 0xFFFF, the same value as ActionStatus.Unknown, until a buffer is parsed.
    /// </summary>
    public long Status { get; internal set; } = 0xFFFF;
    public ushort Progress { get; internal set; }
    public uint ErrorCode { get; private set; }

    /// <summary>
    /// Looks up the FLAGS_ACTION_RET constant whose value equals Status; it falls back to the
    /// number, for example "65535" for an unparsed action.
    /// </summary>
    public string StatusAsString() { return BConst.Instance.GetConstant("FLAGS_ACTION_RET", Status)?.Name ?? Status.ToString(); }
    public List<Parameter> SupportedParameters => actionConstant.Parameters??[];

    public static Action ActionFromConstantName(string constantName, object[]? parameters = null)
    {
        // Any name ending in RTC_SET becomes an RtcSetAction, and the initializer replaces its
        // default parameters even when null is passed.
        if (constantName.AsSpan().EndsWith("RTC_SET"))
        {
            return new RtcSetAction { Parameters = parameters };
        }

        return new Action(constantName, parameters);
    }

    public static Action ActionFromConstant(Constant constant, object[]? parameters = null)
    {
        if (constant.Name.AsSpan().EndsWith("RTC_SET"))
        {
            return new RtcSetAction { Parameters = parameters };
        }

        return new Action(constant, parameters);
    }

    protected Action(Constant constant, object[]? parameters)
    {
        actionConstant = constant;
        Description = constant.Description;
        Parameters = parameters;
    }

    protected Action(string actionName, object[]? parameters)
    {
        // "RTC_GET" and "ACTION.RTC_GET" resolve to the same constant; an unknown name throws
        // ArgumentException.
        if (!actionName.StartsWith("ACTION."))
            actionName = "ACTION." + actionName;

        var action = BConst.Instance.GetConstant(actionName);

        if (action == null)
        {
            throw new ArgumentException("Unable to find action from:" + actionName);
        }
        actionConstant = action;
        Description = action.Description;
        Parameters = parameters;
    }

    public object[]? Parameters { get; set; }

    protected virtual byte[]? GetActionParameters()
    {
        if (Parameters == null || Parameters.Length == 0)
            return null;

        var buffer = new List<byte>();
        for (var i = 0; i < Parameters.Length; i++)
        {
            var param = Parameters[i];
            // Parameter i is encoded with definition i, so passing more parameters than
            // SupportedParameters holds throws on this index.
            var paramDef = SupportedParameters[i];
            var paramBytes = DataTypeHelper.GetBytes(paramDef.DatatypeValue(), param, paramDef.Length);
            buffer.AddRange(paramBytes);
        }
        return buffer.ToArray();
    }

    public byte[] StartActionBuffer(bool notification = true)
    {
        var actionParametersBuffer = GetActionParameters();
        var buffer = new byte[4 + (actionParametersBuffer?.Length ?? 0)];
        buffer[0] = BConst.Instance.Common.CMD.ACTION_FAMILY;
        // BitConverter uses machine byte order. On little-endian, Id 0x0102 gives buffer[1]=0x02
        // and buffer[2]=0x01, and ActionFromBuffer reads it back the same way. Ids above 0xFFFF
        // are truncated by the cast.
        buffer[1] = BitConverter.GetBytes((ushort)Id)[0];
        buffer[2] = BitConverter.GetBytes((ushort)Id)[1];
        buffer[3] = (byte)(BConst.Instance.Common.FLAGS_ACTION.START |
            (notification ? 0 : BConst.Instance.Common.FLAGS_ACTION.DISABLE_NOTIFICATION));

        if (actionParametersBuffer != null)
            Buffer.BlockCopy(actionParametersBuffer, 0, buffer, 4, actionParametersBuffer.Length);

        return buffer;
    }

    public byte[] StopActionBuffer(bool notification = true)
    {
        var buffer = new byte[4];
        buffer[0] = BConst.Instance.Common.CMD.ACTION_FAMILY;
        buffer[1] = BitConverter.GetBytes((ushort)Id)[0];
        buffer[2] = BitConverter.GetBytes((ushort)Id)[1];
        buffer[3] = (byte)(BConst.Instance.Common.FLAGS_ACTION.STOP |
            (notification ? 0 : BConst.Instance.Common.FLAGS_ACTION.DISABLE_NOTIFICATION));
        return buffer;
    }

    /// <summary>
    /// Expects the action code at idx+1..idx+2, the status at idx+3 and a status-specific byte at
    /// idx+4. Any exception outside the inner handlers, such as a short buffer or an unknown action
    /// code, is logged and yields null.
    /// </summary>
    public static Action? ActionFromBuffer(byte[] buffer, int idx = 0)
    {
        try
        {
            ushort actionCode = BitConverter.ToUInt16(buffer, idx + 1);
            // A code with no constant gives null here, and the NullReferenceException that follows
            // is caught below.
            Action action = ActionFromConstant(BConst.Instance.GetConstant("ACTION", actionCode)!);
            action.Status = buffer[idx + 3];

            if (action.Status == ActionStatus.Running)
            {
                // Progress is the raw byte at idx+4; a buffer ending at the status byte throws and
                // returns null.
                action.Progress = buffer[idx + 4];
            }
            else if (action.Status == ActionStatus.Completed)
            {
                try
                {
                    action.Progress = 100;
                    if (buffer.Length > idx + 4)
                    {
                        var footer = buffer[idx + 4];
                        if (footer == BConst.Instance.Common.FLAGS_ACTION_RET_CODE.DATA)
                        {
                            // Copies at most 4 data bytes. With the DATA footer at idx+4 and
                            // buffer length idx+7, count is min(2, 4) = 2; with length idx+5 the
                            // reply is empty.
                            var count = Math.Min(buffer.Length - idx - 5, 4);
                            var reply = new byte[count];
                            Buffer.BlockCopy(buffer, idx + 5, reply, 0, count);
                            action.Reply = reply;
                        }
                        else
                        {
                            action.Reply = [footer];
                        }
                    }
                    else
                    {
                        action.Reply = null;
                    }
                }
                catch (Exception ex)
                {
                    logger.LogError(ex, "getting action result");
                }
            }
            else if (action.Status == ActionStatus.Cancelled)
            {
            }
            else if (action.Status == ActionStatus.CompletedWithError)
            {
                try
                {
                    action.Progress = 100;
                    // A missing error byte is logged and ErrorCode becomes 0, while Progress stays
                    // 100.
                    action.ErrorCode = buffer[idx + 4];
                }
                catch (Exception ex)
                {
                    logger.LogError(ex, "getting action result");
                    action.ErrorCode = 0;
                }
            }
            else
            {
                // Unrecognised statuses are replaced with Unknown, but the action is still
                // returned.
                action.Status = ActionStatus.Unknown;
                logger.LogError("Unknown status.  This should not happen!");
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
    static readonly DateTime epoch = new(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    /// <summary>
    /// The defaults 0 and 1 mean the current time and a calibration of 1.
    /// </summary>
    public RtcSetAction() : base("ACTION.RTC_SET", [0U, 1U]) { }

    protected override byte[]? GetActionParameters()
    {
        uint calibration = 0x1;
        uint epoc = 0x0000;

        if (Parameters != null)
        {
            if (Parameters.Length > 0)
            {
                epoc = Convert.ToUInt32(Parameters[0]);
            }
            if (Parameters.Length > 1)
            {
                calibration = Convert.ToUInt32(Parameters[1]);
            }
        }

        if (epoc == 0)
        {
            // An epoch of 0 means now. Convert.ToUInt32 rounds the seconds and throws
            // OverflowException once they exceed uint range.
            epoc = Convert.ToUInt32((DateTime.UtcNow - epoch).TotalSeconds);
        }
        DateTime dateTime = epoch.AddSeconds(epoc);
        string dateTimeStr = dateTime.ToString("yyyy-MM-dd HH:mm:ss");

        logger.LogDebug($"RTC_SET epoc={epoc} ({dateTimeStr}), calibration={calibration}");

        var bEpoc = BitConverter.GetBytes(epoc);
        var bCalibration = BitConverter.GetBytes(calibration);
        // Eight bytes: the epoch, then the calibration, each in BitConverter order. For example,
        // epoc 86400 logs 1970-01-02 00:00:00.
        return [bEpoc[0], bEpoc[1], bEpoc[2], bEpoc[3], bCalibration[0], bCalibration[1], bCalibration[2], bCalibration[3]];
    }
}
