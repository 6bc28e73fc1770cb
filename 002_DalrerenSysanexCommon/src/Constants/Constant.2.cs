/*
 * Describes one named constant loaded from JSON and evaluates its numeric value and flag fields.
 * String fields such as Value, the support flags and the Metadata entries are expressions run by a
 * shared ExpressionEvaluator; identifiers inside them are looked up through the parent category's
 * own parent, so one constant can refer to others. The main value is computed once, lazily, from
 * Value or else ValueBytes. GetHashCode folds CRC16 digests of the fields into one number, and
 * IsValid reports every problem through a callback rather than stopping at the first.
 */
using Microsoft.Extensions.Logging;
using Dalreren.Sysanex.Common.Utils;
using System.Numerics;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Dalreren.Sysanex.Common.Constants;

public class Constant
{
    private readonly Microsoft.Extensions.Logging.ILogger<Constant> logger;
    private static readonly Dalreren.Sysanex.Common.Utils.ExpressionEvaluator expressionEvaluator = new Dalreren.Sysanex.Common.Utils.ExpressionEvaluator();

    public string Name { get; set; }
    public string? Description { get; set; }
    /// <summary>
    /// Min, Max and Default go through ConstantConverter, so JSON may give them as numbers, hex
    /// strings or limit names such as INT16_MAX.
    /// </summary>
    [JsonConverter(typeof(ConstantConverter))]
    public long Min { get; set; }
    [JsonConverter(typeof(ConstantConverter))]
    public long Max { get; set; }
    [JsonConverter(typeof(ConstantConverter))]
    public long Default { get; set; }
    public object[]? ValueBytes { get; set; }
    [JsonConverter(typeof(ValueConverter))]
    public string? Value { get; set; }
    public string? Unit { get; set; }
    public string? SupportRoleFlags { get; set; }
    public string? SupportAppFlags { get; set; }
    public string? SupportFlags { get; set; }
    public Metadata? Metadata { get; set; }
    public List<Parameter>? Parameters { get; set; }
    public Models.Reports.Smart.SmartReportDef? ReportDef { get; set; }

    public Constant()
    {
        // The logger comes from the process-wide Manager, so its LoggerFactory must be available
        // before any Constant is built, including during JSON deserialization.
        logger = Microsoft.Extensions.Logging.LoggerFactoryExtensions.CreateLogger<Constant>(Manager.Instance.LoggerFactory);
        // Deferring evaluation to first use matters: in the constructor Value, ValueBytes and
        // Parent are not yet set by deserialization.
        lazyLongValue = new Lazy<long>(GetLongValue);
    }

    [JsonIgnore]
    public Category? Parent { get; set; }

    [JsonIgnore]
    public string? FullName => Parent?.Name + "." + Name;

    /// <summary>
    /// A null or empty string arrives as an empty span and returns def. An unresolved identifier or
    /// a throwing evaluation is logged and also returns def, so this never throws. Resolved
    /// identifiers are replaced by the other constant's LongValue, which may evaluate in turn.
    /// </summary>
    private long LongValueFromObject(ReadOnlySpan<char> o, long def)
    {
        try
        {
            return o == ReadOnlySpan<char>.Empty ? def : expressionEvaluator.Evaluate(o, (s) =>
            {
                var constant = Parent?.Parent?.GetConstant(s) ?? null;

                if (constant == null)
                {
                    logger.LogError("Unable to get constant " + s.ToString());
                    return def;
                }

                return constant.LongValue();
            });
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Unable to evaluate: " + o.ToString());
            return def;
        }
    }

    public long SupportFlagsLongValue() => LongValueFromObject(SupportFlags, 0);
    /// <summary>
    /// Unset role and app flags fall back to the RND permission and TOOLBOX app constants instead
    /// of 0.
    /// </summary>
    public long SupportRoleFlagsLongValue() => LongValueFromObject(SupportRoleFlags, BionicConstants.Instance.Common.PERMISSIONS.RND);
    public long SupportAppFlagsLongValue() => LongValueFromObject(SupportAppFlags, BionicConstants.Instance.Common.APPS.TOOLBOX);
    /// <summary>
    /// The stored value acts as a minimum: with 2 stored, ids 2 and 3 pass and 1 fails.
    /// </summary>
    public bool SupportsRole(int roleId) => SupportRoleFlagsLongValue() <= roleId;
    public bool SupportsApp(int appId) => SupportAppFlagsLongValue() <= appId;
    /// <summary>
    /// Metadata must be set before calling these; a blank entry gives 0 without evaluating.
    /// </summary>
    public long SupportBulksLongValue() => string.IsNullOrWhiteSpace(Metadata.SupportedBulks) ? 0 : LongValueFromObject(Metadata.SupportedBulks, 0);
    public long SupportedVariablesLongValue() => string.IsNullOrWhiteSpace(Metadata.SupportedVariables) ? 0 : LongValueFromObject(Metadata.SupportedVariables, 0);
    public long SupportedActionsLongValue() => string.IsNullOrWhiteSpace(Metadata.SupportedActions) ? 0 : LongValueFromObject(Metadata.SupportedActions, 0);
    public long SupportedReportsLongValue() => string.IsNullOrWhiteSpace(Metadata.SupportedReports) ? 0 : LongValueFromObject(Metadata.SupportedReports, 0);
    internal long SupportedRebootModesLongValue() => string.IsNullOrWhiteSpace(Metadata.SupportedRebootAppModes) ? 0 : LongValueFromObject(Metadata.SupportedRebootAppModes, 0);
    public long DeviceAppModeLongValue() => string.IsNullOrWhiteSpace(Metadata.DeviceAppMode) ? 0 : LongValueFromObject(Metadata.DeviceAppMode, 0);

    public long MaxLongValue() => Max;  //No need to evaluate here as the parser data always gives int for max, min and default.

    public long DefaultLongValue() => Default;  //No need to evaluate here as the parser data always gives int for max, min and default.

    public long MinLongValue() => Min;  //No need to evaluate here as the parser data always gives int for max, min and default.

    /// <summary>
    /// Value wins; ValueBytes is read only when Value is null. With neither set it throws, and
    /// since Lazy caches a factory's exception, every later LongValue call throws the same way.
    /// </summary>
    private long GetLongValue()
    {
        if (Value != null)
        {
            return LongValueFromObject(Value, 0);   //returns long because it may be required to sign-extend the value when length < 32 bits.
        }
        if (ValueBytes != null)
        {
            long value = 0;
            for (int i = 0; i < ValueBytes.Length; i++)
            {
                // Each entry is evaluated on its own and ORed in little-endian order: entries 52
                // and 18 give 18 * 256 + 52 = 4660.
                value |= LongValueFromObject(ValueBytes[i].ToString(), 0) << (8 * i);
            }
            return value;
        }
        throw new ArgumentException("Dunno what to do!");
    }

    private readonly Lazy<long> lazyLongValue;
    /// <summary>
    /// Returns the result of the first call; later changes to Value, ValueBytes or referenced
    /// constants are not seen.
    /// </summary>
    public long LongValue() => lazyLongValue.Value;

    /// <summary>
    /// Starts at 17, and for each field multiplies by 23 and adds its CRC16. A missing ValueBytes,
    /// Parameters or Metadata still multiplies by 23 so later fields keep their positions. Metadata
    /// entries are mixed in with their property names, and Platforms through their JSON form.
    /// </summary>
    public override int GetHashCode()
    {
        int hash = 17;
        hash = hash * 23 + CRC16Utils.SafeCRC16(Name);
        hash = hash * 23 + CRC16Utils.SafeCRC16(Description);
        hash = hash * 23 + CRC16Utils.SafeCRC16(Default);
        hash = hash * 23 + CRC16Utils.SafeCRC16(Max);
        hash = hash * 23 + CRC16Utils.SafeCRC16(Min);
        hash = hash * 23 + CRC16Utils.SafeCRC16(Unit);
        hash = hash * 23 + CRC16Utils.SafeCRC16(Value);
        hash = hash * 23 + CRC16Utils.SafeCRC16(SupportFlags);
        if (ValueBytes != null)
        {
            foreach (var b in ValueBytes)
            {
                hash = hash * 23 + CRC16Utils.SafeCRC16(b);
            }
        }
        else
        {
            hash *= 23;
        }
        if (Parameters != null)
        {
            foreach (var p in Parameters)
            {
                hash = hash * 23 + (p?.GetHashCode() ?? 0);
            }
        }
        else
        {
            hash *= 23;
        }
        if (Metadata != null)
        {
            hash = hash * 23 + CRC16Utils.SafeCRC16(nameof(Metadata.BaseDisFirmwareRevisionRegex));
            hash = hash * 23 + CRC16Utils.SafeCRC16(Metadata.BaseDisFirmwareRevisionRegex);
            hash = hash * 23 + CRC16Utils.SafeCRC16(nameof(Metadata.DeviceAppMode));
            hash = hash * 23 + CRC16Utils.SafeCRC16(Metadata.DeviceAppMode);
            hash = hash * 23 + CRC16Utils.SafeCRC16(nameof(Metadata.SupportedBulks));
            hash = hash * 23 + CRC16Utils.SafeCRC16(Metadata.SupportedBulks);
            hash = hash * 23 + CRC16Utils.SafeCRC16(nameof(Metadata.SupportedRebootAppModes));
            hash = hash * 23 + CRC16Utils.SafeCRC16(Metadata.SupportedRebootAppModes);
            hash = hash * 23 + CRC16Utils.SafeCRC16(nameof(Metadata.SupportedVariables));
            hash = hash * 23 + CRC16Utils.SafeCRC16(Metadata.SupportedVariables);
            hash = hash * 23 + CRC16Utils.SafeCRC16(nameof(Metadata.SupportedActions));
            hash = hash * 23 + CRC16Utils.SafeCRC16(Metadata.SupportedActions);
            hash = hash * 23 + CRC16Utils.SafeCRC16(nameof(Metadata.SupportedReports));
            hash = hash * 23 + CRC16Utils.SafeCRC16(Metadata.SupportedReports);
            hash = hash * 23 + CRC16Utils.SafeCRC16(nameof(Metadata.Platforms));
            hash = hash * 23 + CRC16Utils.SafeCRC16(JsonSerializer.Serialize(Metadata.Platforms));
        }
        else
        {
            hash *= 23;
        }
        hash = hash * 23 + (ReportDef?.GetHashCode() ?? 0);
        return hash;
    }

    /// <summary>
    /// Runs every check even after one fails, so a single call logs all problems with this
    /// constant.
    /// </summary>
    public bool IsValid(Action<string> errorLogger)
    {
        var result = true;

        if (string.IsNullOrEmpty(Name))
        {
            errorLogger("Constant has no name!");
            result = false;
        }
        if (Parent == null)
        {
            errorLogger("Constant " + FullName + " is not linked to a parent!");
            result = false;
        }
        if (string.IsNullOrEmpty(Description))
        {
            errorLogger("Constant " + FullName + " has no description!");
            result = false;
        }
        if (!IsLongFuncValid(errorLogger, () => LongValue(), "Value"))
        {
            result = false;
        }
        if (!IsLongFuncValid(errorLogger, () => MaxLongValue(), "MaxValue"))
        {
            result = false;
        }
        if (!IsLongFuncValid(errorLogger, () => MinLongValue(), "MinValue"))
        {
            result = false;
        }
        if (!IsLongFuncValid(errorLogger, () => DefaultLongValue(), "DefaultValue"))
        {
            result = false;
        }
        if (!IsLongFuncValid(errorLogger, () => SupportFlagsLongValue(), "SupportFlagsValue"))
        {
            result = false;
        }

        return result;
    }

    /// <summary>
    /// fn is called only to see whether it throws; a throw is logged with the field label and makes
    /// the result false.
    /// </summary>
    private bool IsLongFuncValid(Action<string> errorLogger, Func<long> fn, string what)
    {
        var result = true;
        try
        {
            fn();
        }
        catch (Exception ex)
        {
            errorLogger("Problem getting " + FullName + "." + what + " value:" + ex.Message);
            result = false;
        }
        return result;
    }
}
