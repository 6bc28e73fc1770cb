using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;
using Dalreren.Sysanex.Common.Models.Reports.Smart;
using Dalreren.Sysanex.Common.Utils;

namespace Dalreren.Sysanex.Common.Constants
{
    /// <summary>
    /// A catalog entry. Value and the support fields may hold literals or expressions that name
    /// other constants, resolved against the grandparent category.
    /// </summary>
    public class Constant
    {
        public string Name { get; set; }
        public string Description { get; set; }

        [JsonConverter(typeof(ConstantConverter))]
        public long Min { get; set; }
        [JsonConverter(typeof(ConstantConverter))]
        public long Max { get; set; }
        [JsonConverter(typeof(ConstantConverter))]
        public long Default { get; set; }
        public object[] ValueBytes { get; set; }
        [JsonConverter(typeof(ValueConverter))]
        public string Value { get; set; }
        public string Unit { get; set; }
        public string SupportRoleFlags { get; set; }
        public string SupportAppFlags { get; set; }
        public string SupportFlags { get; set; }
        public Metadata Metadata { get; set; }
        public List<Parameter> Parameters { get; set; }
        public SmartReportDef ReportDef { get; set; }

        private readonly ILogger<Constant> logger;
        private readonly Lazy<long> lazyLongValue;

        /// <summary>
        /// The shared logger factory must exist before any Constant is created, deserialization
        /// included. The long value is computed only on first use.
        /// </summary>
        public Constant()
        {
            logger = Manager.Instance.LoggerFactory.CreateLogger<Constant>();
            lazyLongValue = new(GetLongValue);
        }

        /// <summary>
        /// The "reason code" like categories this constant falls under.
        /// </summary>
        /// <value></value>
        [JsonIgnore]
        public Category Parent { get; set; }

        /// <summary>
        /// Only inlcudes this constants own name plus its parent name.
        /// For example, fr.bis.data
        /// </summary>
        [JsonIgnore]
        public string FullName => Parent?.Name + "." + Name;        

        /// <summary>
        /// One evaluator is shared by every Constant.
        /// </summary>
        private readonly static ExpressionEvaluator expressionEvaluator = new ExpressionEvaluator();
        /// <summary>
        /// The values from a few of the value fields like <see cref="SupportFlags"/>, 
        /// <see cref="Value"/>, and so forth can reference another constant.
        /// This method is used to try to resolve that reference and return the value.        
        /// </summary>        
        private long LongValueFromObject(ReadOnlySpan<char> o, long def)
        {
            try
            {
                // A null source returns def without evaluating. Names in the expression are looked
                // up in Parent.Parent, and an unknown name logs and stands in as def. Any
                // exception is logged and def is returned, so this method does not throw.
                return o == ReadOnlySpan<char>.Empty ? def : expressionEvaluator.Evaluate(
                    o,
                    (s) =>
                    {
                        var constValue = Parent?.Parent?.GetConstant(s);

                        if (constValue == null)
                        {
                            logger.LogError($"Unable to get constant {s}");
                            return def;
                        }

                        return constValue.LongValue();
                    }
                );
            }
            catch (Exception e)
            {
                logger.LogError($"Unable to evaluate: {o}", e);
            }

            return def;            
        }

        /// <summary>
        /// The <see cref="SupportFlags"/> can be blank, it can be a literal value, or
        /// it can reference an existing constant.  This method will get the "true" value
        /// regardless of what its source is.
        /// </summary>
        /// <returns></returns>
        public long SupportFlagsLongValue()
        {
            return LongValueFromObject(SupportFlags, 0);
        }

        /// <summary>
        /// The <see cref="SupportRoleFlags"/> can be blank, it can be a literal value, or
        /// it can reference an existing constant.  This method will get the "true" value
        /// regardless of what its source is.
        /// </summary>
        /// <returns></returns>
        public long SupportRoleFlagsLongValue()
        {
            // A blank SupportRoleFlags defaults to RND. SupportsRole treats this as a minimum
            // level, not a bitmask: flags of 3 accept role 3 and above.
            return LongValueFromObject(SupportRoleFlags, BionicConstants.Instance.Common.PERMISSIONS.RND);            
        }

        public long SupportAppFlagsLongValue()
        {
            // A blank SupportAppFlags defaults to TOOLBOX and acts as a minimum app level, like
            // the role flags.
            return LongValueFromObject(SupportAppFlags, BionicConstants.Instance.Common.APPS.TOOLBOX);
        }

        /// <summary>
        /// Takes the permission role and returns true if it is allowed to read or
        /// write based on the val of <see cref="SupportRoleFlags"/>
        /// </summary>
        /// <param name="roleId"></param>
        /// <returns></returns>
        public bool SupportsRole(int roleId)
        {
            //You can support a role by mere virtue of being greater than
            //a role.  R&D needs to support everything.
            return SupportRoleFlagsLongValue() <= roleId;
        }

        /// <summary>
        /// Takes the permission app levels and returns true if it is allowed to be used in an app
        /// as specified by the val of <see cref="SupportAppFlags"/>
        /// </summary>
        /// <param name="appId"></param>
        /// <returns></returns>
        public bool SupportsApp(int appId)
        {
            //You can support a app level by mere virtue of being greater than
            //a lower level.  R&D needs to support everything.            
            return SupportAppFlagsLongValue() <= appId;
        }

        /// <summary>
        /// Evaluates the <see cref="Metadata"/>'s 
        /// <see cref="Dalreren.Sysanex.Common.Constants.Metadata.SupportedBulks"/> value to a long
        /// using the same logic as <see cref="SupportFlags"/>, that is, it can return a literal
        /// value, reference another constant and so forth.
        /// </summary>
        /// <returns></returns>
        public long SupportBulksLongValue()
        {
            // Metadata must not be null, since every Supported* method reads it. A blank or
            // whitespace field gives 0.
            if (!String.IsNullOrWhiteSpace(Metadata.SupportedBulks))
            {
                return LongValueFromObject(Metadata.SupportedBulks, 0);
            }

            return 0;
        }

        /// <summary>
        /// Evaluates <see cref="Metadata"/>'s 
        /// <see cref="Dalreren.Sysanex.Common.Constants.Metadata.SupportedVariables"/> value to a long value, using the same logic as 
        /// <see cref="SupportFlags"/>, that is, it can return a literal value, reference another
        /// constant and so forth.
        /// </summary>
        /// <returns></returns>
        public long SupportedVariablesLongValue()
        {
            if (!String.IsNullOrWhiteSpace(Metadata.SupportedVariables))
            {
                return LongValueFromObject(Metadata.SupportedVariables, 0);
            }
            return 0;
        }

        public long SupportedActionsLongValue()
        {
            if (!String.IsNullOrWhiteSpace(Metadata.SupportedActions))
            {
                return LongValueFromObject(Metadata.SupportedActions, 0);
            }
            return 0;
        }

        public long SupportedReportsLongValue()
        {
            if (!String.IsNullOrWhiteSpace(Metadata.SupportedReports))
            {
                return LongValueFromObject(Metadata.SupportedReports, 0);
            }
            return 0;
        }

        internal long SupportedRebootModesLongValue()
        {
            if (!String.IsNullOrWhiteSpace(Metadata.SupportedRebootAppModes))
            {
                return LongValueFromObject(Metadata.SupportedRebootAppModes, 0);
            }
            return 0;
        }

        public long DeviceAppModeLongValue()
        {
            if (!string.IsNullOrWhiteSpace(Metadata.DeviceAppMode))
            {
                return LongValueFromObject(Metadata.DeviceAppMode, 0);
            }
            return 0;
        }
        
        public long MaxLongValue()
        {
            return Max;
        }

        public long DefaultLongValue()
        {
            return Default;
        }

        public long MinLongValue()
        {
            return Min;
        }

        /// <summary>
        /// Value wins when both are set. If neither is set this throws, and Lazy keeps that
        /// exception, so LongValue rethrows it on every call.
        /// </summary>
        private long GetLongValue()
        {
            //in c#, variables can only be populated OR value bytes.  In the catalog XML files, only
            //one of these will be populated.
            if (Value != null)
            {
                return LongValueFromObject(Value, 0);
            }
            else if (ValueBytes != null)
            {
                long longVal = 0;
                for (int i = 0; i < ValueBytes.Length; i++)
                {
                    // The entries are little-endian bytes: entry i is shifted left 8*i bits, so
                    // entries evaluating to 1 and 2 give 1 | (2 << 8) = 513. Each entry is
                    // evaluated like Value, so it may name another constant.
                    longVal |= LongValueFromObject(ValueBytes[i].ToString(), 0) << 8 * i;
                }
                return longVal;
            } else
            {
                throw new ArgumentException("Dunno what to do!");
            }
        }

        /// <summary>
        /// Evaluates the <see cref="Value"/> field.  Just a proxy method to support
        /// being used in a constant context.
        /// </summary>
        /// <returns></returns>
        public long LongValue()
        {
            // Cached after the first call, so later changes to Value, ValueBytes or Parent are not
            // seen.
            return lazyLongValue.Value;
        }


        public override int GetHashCode()
        {
            // Unchecked arithmetic lets the hash wrap. Fields are folded in a fixed order, so
            // reordering or adding lines changes every stored hash.
            unchecked
            {
                int hash = 17;
                hash = (hash * 23) + CRC16Utils.SafeCRC16(this.Name);
                hash = (hash * 23) + CRC16Utils.SafeCRC16(this.Description);
                hash = (hash * 23) + CRC16Utils.SafeCRC16(this.Default);
                hash = (hash * 23) + CRC16Utils.SafeCRC16(this.Max);
                hash = (hash * 23) + CRC16Utils.SafeCRC16(this.Min);
                hash = (hash * 23) + CRC16Utils.SafeCRC16(this.Unit);
                hash = (hash * 23) + CRC16Utils.SafeCRC16(this.Value);
                hash = (hash * 23) + CRC16Utils.SafeCRC16(this.SupportFlags);

                if (this.ValueBytes != null)
                {
                    foreach (object valu in this.ValueBytes)
                    {
                        hash = (hash * 23) + CRC16Utils.SafeCRC16(valu);
                    }
                }
                else
                {
                    // A null array still advances the hash while an empty one adds nothing, so the
                    // two hash differently. Parameters and Metadata follow the same rule.
                    hash *= 23;
                }

                if (this.Parameters != null)
                {
                    foreach (Parameter par in this.Parameters)
                    {
                        hash = (hash * 23) + (par != null ? par.GetHashCode() : 0);
                    }
                }
                else
                {
                    hash *= 23;
                }

                if (this.Metadata != null)
                {
                    hash = (hash * 23) + this.Metadata.GetHashCode();
                }
                else
                {
                    hash *= 23;
                }

                // A null ReportDef adds 0 after the multiply.
                hash = (hash * 23) + (this.ReportDef?.GetHashCode() ?? 0);

                return hash;
            }
        }

        /// <summary>
        /// Every check runs and each failure goes to errorLogger, so all problems are reported in
        /// one pass.
        /// </summary>
        public bool IsValid(Action<string> errorLogger)
        {
            var isValid = true;


            if (String.IsNullOrEmpty(this.Name))
            {
                errorLogger("Constant has no name!");
                isValid = false;
            }

            if (this.Parent == null)
            {
                // With no Parent, FullName reads as "." followed by Name.
                errorLogger($"Constant {this.FullName} is not linked to a parent!");
                isValid = false;
            }

            if (String.IsNullOrEmpty(this.Description))
            {
                errorLogger($"Constant {this.FullName} has no description!");
                isValid = false;
            }

            if (!IsLongFuncValid(errorLogger, () => LongValue(), "Value"))
                isValid = false;
            if (!IsLongFuncValid(errorLogger, () => MaxLongValue(), "MaxValue"))
                isValid = false;
            if (!IsLongFuncValid(errorLogger, () => MinLongValue(), "MinValue"))
                isValid = false;
            if (!IsLongFuncValid(errorLogger, () => DefaultLongValue(), "DefaultValue"))
                isValid = false;
            if (!IsLongFuncValid(errorLogger, () => SupportFlagsLongValue(), "SupportFlagsValue"))
                isValid = false;

            return isValid;
        }

        private bool IsLongFuncValid(Action<string> errorLogger, Func<long> fn, string what)
        {
            var isValid = true;
            try
            {
                // Any exception here becomes a logged error and a false result.
                fn();
            }
            catch (Exception e)
            {
                errorLogger($"Problem getting {this.FullName}.{what} value:{e.Message}");
                isValid = false;
            }


            return isValid;
        }
    }



}
