/*
 * Turns a loaded BionicConstants set into typed, read-only fields, grouped under names such as CMD
 * or VAR, for example CMD.GET_VARIABLE. The CommonConstants constructor builds every group from
 * the same source. Each group constructor calls GetConstant once per field, takes LongValue, and
 * casts it to the field's width; in the default unchecked context that cast keeps only the low
 * bits. Values are copied into readonly fields at construction, so later changes to the source are
 * not seen. Only the permission and app groups fall back when a lookup returns null; all other
 * results are dereferenced directly.
 */
namespace Dalreren.Sysanex.Common.Constants
{
    /// <summary>
    /// Base for every group. The base constructor runs before each subclass body, so Constants is
    /// already set when the subclass reads from it. The private setter keeps a group tied to the
    /// set it was built from.
    /// </summary>
    public class CommonConstantsBase
    {
        public CommonConstantsBase (BionicConstants constants)
        {
            Constants = constants;
        }
        public BionicConstants Constants { get; private set; }
    }

    /// <summary>
    /// Variable identifiers are held as uint. A long above uint.MaxValue keeps only its low 32
    /// bits; for example, 4294967301 becomes 5.
    /// </summary>
    public class CommonVariableConstants: CommonConstantsBase
    {
        /// <summary>
        /// Each field holds the number for one variable key as it stood when this object was built.
        /// </summary>
        public readonly uint BASE_BATTERY_LEVEL;
        public readonly uint BASE_LOGGING_ENABLED;
        public readonly uint BASE_LOGGING_INTERVAL;
        public readonly uint BASE_DIS_FIRMWARE_REVISION;
        public readonly uint BASE_DIS_SERIAL_NUMBER;
        public readonly uint BASE_DIS_SOFTWARE_REVISION;
        public readonly uint LEG_STEP_COUNT;
        public readonly uint BASE_BIONIC_CONST_VERSION;
        public readonly uint BASE_DEVICE_MODE;
        public readonly uint BASE_ERROR;
        public readonly uint BASE_ACTIVITY;
        public readonly uint BASE_DEVICE_STATE;
        public readonly uint BASE_TIME_RTC_SECOND_EPOCH;
        public readonly uint BASE_DATE_OF_LAST_RESET;
        public readonly uint BASE_ACCELEROMETER_X;
        public readonly uint BASE_ACCELEROMETER_Y;
        public readonly uint BASE_ACCELEROMETER_Z;
        public readonly uint BASE_ENABLE_BLE;
        public readonly uint BASE_ENABLE_WIFI;
        public readonly uint BASE_ENABLE_LOW_POWER;
        public readonly uint BASE_DEVICE_TYPE;

        /// <summary>
        /// Each line resolves a dotted key and calls LongValue on the result with no null check.
        /// Any key that GetConstant cannot resolve to a constant therefore stops the whole
        /// constructor. The assignment order differs from the declaration order, which has no
        /// effect because no field reads another.
        /// </summary>
        public CommonVariableConstants (BionicConstants constants) : base (constants)
        {
            BASE_BATTERY_LEVEL = (uint) Constants.GetConstant("VAR.BASE_BATTERY_LEVEL").LongValue();
            BASE_LOGGING_ENABLED = (uint) Constants.GetConstant("VAR.BASE_LOGGING_ENABLED").LongValue();
            BASE_LOGGING_INTERVAL = (uint) Constants.GetConstant("VAR.BASE_LOGGING_INTERVAL").LongValue();
            BASE_DIS_FIRMWARE_REVISION = (uint) Constants.GetConstant("VAR.BASE_DIS_FIRMWARE_REVISION").LongValue();
            BASE_DIS_SERIAL_NUMBER = (uint) Constants.GetConstant("VAR.BASE_DIS_SERIAL_NUMBER").LongValue();
            BASE_DIS_SOFTWARE_REVISION = (uint) Constants.GetConstant("VAR.BASE_DIS_SOFTWARE_REVISION").LongValue();
            LEG_STEP_COUNT = (uint) Constants.GetConstant("VAR.LEG_STEP_COUNT").LongValue();
            BASE_DEVICE_MODE = (uint) Constants.GetConstant("VAR.BASE_DEVICE_MODE").LongValue();
            BASE_ERROR = (uint) Constants.GetConstant("VAR.BASE_ERROR").LongValue();
            BASE_ACTIVITY = (uint) Constants.GetConstant("VAR.BASE_ACTIVITY").LongValue();
            BASE_DEVICE_STATE = (uint) Constants.GetConstant("VAR.BASE_DEVICE_STATE").LongValue();
            BASE_TIME_RTC_SECOND_EPOCH = (uint) Constants.GetConstant("VAR.BASE_TIME_RTC_SECOND_EPOCH").LongValue();
            BASE_DATE_OF_LAST_RESET = (uint) Constants.GetConstant("VAR.BASE_DATE_OF_LAST_RESET").LongValue();
            BASE_ACCELEROMETER_X = (uint) Constants.GetConstant("VAR.BASE_ACCELEROMETER_X").LongValue();
            BASE_ACCELEROMETER_Y = (uint) Constants.GetConstant("VAR.BASE_ACCELEROMETER_Y").LongValue();
            BASE_ACCELEROMETER_Z = (uint) Constants.GetConstant("VAR.BASE_ACCELEROMETER_Z").LongValue();
            BASE_ENABLE_BLE = (uint) Constants.GetConstant("VAR.BASE_ENABLE_BLE").LongValue();
            BASE_ENABLE_WIFI = (uint) Constants.GetConstant("VAR.BASE_ENABLE_WIFI").LongValue();
            BASE_ENABLE_LOW_POWER = (uint) Constants.GetConstant("VAR.BASE_ENABLE_LOW_POWER").LongValue();
            BASE_DEVICE_TYPE = (uint) Constants.GetConstant("VAR.BASE_DEVICE_TYPE").LongValue();
            // BASE_BIONIC_CONST_VERSION is assigned last but declared among the others; only the
            // key string matters.
            BASE_BIONIC_CONST_VERSION = (uint) Constants.GetConstant("VAR.BASE_BIONIC_CONST_VERSION").LongValue();
        }
    }
    /// <summary>
    /// Flags for variable reads are narrowed to byte, so only the low eight bits survive. For
    /// example, a value of 300 becomes 44 (300 − 256).
    /// </summary>
    public class CommonFlagsGetVariableConstants: CommonConstantsBase
    {
        public readonly byte ENABLE_LOGGING;
        public readonly byte ENABLE_NOTIFICATION;
        public readonly byte DISABLE_NOTIFICATION;
        public readonly byte DISABLE_LOGGING;
        public readonly byte RETURN_VAR;
        public readonly byte NOT_RETURN_VAR;

        /// <summary>
        /// Six independent lookups. ENABLE and DISABLE values come from separate keys, and nothing
        /// here requires them to differ.
        /// </summary>
        public CommonFlagsGetVariableConstants (BionicConstants constants) : base (constants)
        {
            ENABLE_LOGGING = (byte) Constants.GetConstant("FLAGS_GET_VARIABLE.ENABLE_LOGGING").LongValue();
            DISABLE_LOGGING = (byte) Constants.GetConstant("FLAGS_GET_VARIABLE.DISABLE_LOGGING").LongValue();
            ENABLE_NOTIFICATION = (byte) Constants.GetConstant("FLAGS_GET_VARIABLE.ENABLE_NOTIFICATION").LongValue();
            DISABLE_NOTIFICATION = (byte) Constants.GetConstant("FLAGS_GET_VARIABLE.DISABLE_NOTIFICATION").LongValue();
            RETURN_VAR = (byte) Constants.GetConstant("FLAGS_GET_VARIABLE.RETURN_VAR").LongValue();
            NOT_RETURN_VAR = (byte) Constants.GetConstant("FLAGS_GET_VARIABLE.NOT_RETURN_VAR").LongValue();
        }
    }
    /// <summary>
    /// Two flags for variable writes, each read from its own key and narrowed to byte.
    /// </summary>
    public class CommonFlagsSetVariableConstants: CommonConstantsBase
    {
        public readonly byte SEND_CONFIRMATION;
        public readonly byte NOT_SEND_CONFIRMATION;

        public CommonFlagsSetVariableConstants (BionicConstants constants) : base (constants)
        {
            SEND_CONFIRMATION = (byte) Constants.GetConstant("FLAGS_SET_VARIABLE.SEND_CONFIRMATION").LongValue();
            NOT_SEND_CONFIRMATION = (byte) Constants.GetConstant("FLAGS_SET_VARIABLE.NOT_SEND_CONFIRMATION").LongValue();
        }
    }
    /// <summary>
    /// DISABLE_NOTIFICATION here is read from FLAGS_ACTION.DISABLE_NOTIFICATION, not from the
    /// get-variable key of the same name. The two fields can therefore hold different numbers.
    /// </summary>
    public class CommonFlagsActionConstants: CommonConstantsBase
    {
        public readonly byte STOP;
        public readonly byte START;
        public readonly byte DISABLE_NOTIFICATION;

        public CommonFlagsActionConstants (BionicConstants constants) : base (constants)
        {
            STOP = (byte) Constants.GetConstant("FLAGS_ACTION.STOP").LongValue();
            START = (byte) Constants.GetConstant("FLAGS_ACTION.START").LongValue();
            DISABLE_NOTIFICATION = (byte) Constants.GetConstant("FLAGS_ACTION.DISABLE_NOTIFICATION").LongValue();
        }
    }
    /// <summary>
    /// A single-field group. It still does its own lookup, so the value follows the loaded data
    /// like the other groups.
    /// </summary>
    public class CommonFlagsActionRetCodeConstants: CommonConstantsBase
    {
        public readonly byte DATA;

        public CommonFlagsActionRetCodeConstants (BionicConstants constants) : base (constants)
        {
            DATA = (byte) Constants.GetConstant("FLAGS_ACTION_RET_CODE.DATA").LongValue();
        }
    }
    /// <summary>
    /// Action result states, read as four separate byte values from the FLAGS_ACTION_RET keys.
    /// </summary>
    public class CommonFlagsActionRetConstants: CommonConstantsBase
    {
        public readonly byte CANCELLED;
        public readonly byte COMPLETED;
        public readonly byte RUNNING;
        public readonly byte COMPLETED_WITH_ERROR;

        public CommonFlagsActionRetConstants (BionicConstants constants) : base (constants)
        {
            CANCELLED = (byte) Constants.GetConstant("FLAGS_ACTION_RET.CANCELLED").LongValue();
            COMPLETED = (byte) Constants.GetConstant("FLAGS_ACTION_RET.COMPLETED").LongValue();
            RUNNING = (byte) Constants.GetConstant("FLAGS_ACTION_RET.RUNNING").LongValue();
            COMPLETED_WITH_ERROR = (byte) Constants.GetConstant("FLAGS_ACTION_RET.COMPLETED_WITH_ERROR").LongValue();
        }
    }
    /// <summary>
    /// Device report result states, narrowed to byte like the other flag groups.
    /// </summary>
    public class CommonFlagsDeviceReportRetConstants: CommonConstantsBase
    {
        public readonly byte SUPPORTED;
        public readonly byte NOT_SUPPORTED;
        public readonly byte NO_DATA;

        public CommonFlagsDeviceReportRetConstants (BionicConstants constants) : base (constants)
        {
            SUPPORTED = (byte) Constants.GetConstant("FLAGS_DEVICE_REPORT_RET.SUPPORTED").LongValue();
            NOT_SUPPORTED = (byte) Constants.GetConstant("FLAGS_DEVICE_REPORT_RET.NOT_SUPPORTED").LongValue();
            NO_DATA = (byte) Constants.GetConstant("FLAGS_DEVICE_REPORT_RET.NO_DATA").LongValue();
        }
    }
    /// <summary>
    /// Command codes are narrowed to byte. Category.IsValid compares full long values, so two
    /// constants 256 apart pass that check yet become the same byte here. For example, 1 and 257
    /// both give 1.
    /// </summary>
    public class CommonCmdConstants: CommonConstantsBase
    {
        public readonly byte GET_VARIABLE;
        public readonly byte SET_VARIABLE;
        public readonly byte ACTION_FAMILY;
        public readonly byte ACTIVITY_EVENTS;
        public readonly byte DEVICE_REPORT;
        public readonly byte VARIABLE_BANKS;
        public readonly byte UPLOAD_FIRMWARE;
        public readonly byte REBOOT;
        public readonly byte BULK_SEND_HEADER;
        public readonly byte BULK_SEND_BODY;
        public readonly byte BULK_SEND_FOOTER;
        public readonly byte DEVICE_PACKET;

        /// <summary>
        /// Twelve lookups, each needing its CMD key to resolve; a failure in any one ends
        /// construction of this group and of CommonConstants.
        /// </summary>
        public CommonCmdConstants (BionicConstants constants) : base (constants)
        {
            GET_VARIABLE = (byte) Constants.GetConstant("CMD.GET_VARIABLE").LongValue();
            SET_VARIABLE = (byte) Constants.GetConstant("CMD.SET_VARIABLE").LongValue();
            ACTION_FAMILY = (byte) Constants.GetConstant("CMD.ACTION_FAMILY").LongValue();
            ACTIVITY_EVENTS = (byte) Constants.GetConstant("CMD.ACTIVITY_EVENTS").LongValue();
            DEVICE_REPORT = (byte) Constants.GetConstant("CMD.DEVICE_REPORT").LongValue();
            VARIABLE_BANKS = (byte) Constants.GetConstant("CMD.VARIABLE_BANKS").LongValue();
            UPLOAD_FIRMWARE = (byte) Constants.GetConstant("CMD.UPLOAD_FIRMWARE").LongValue();
            REBOOT = (byte) Constants.GetConstant("CMD.REBOOT").LongValue();
            BULK_SEND_HEADER = (byte) Constants.GetConstant("CMD.BULK_SEND_HEADER").LongValue();
            BULK_SEND_BODY = (byte) Constants.GetConstant("CMD.BULK_SEND_BODY").LongValue();
            BULK_SEND_FOOTER = (byte) Constants.GetConstant("CMD.BULK_SEND_FOOTER").LongValue();
            DEVICE_PACKET = (byte) Constants.GetConstant("CMD.DEVICE_PACKET").LongValue();
        }
    }
    /// <summary>
    /// Action identifiers are ushort, so the cast keeps the low 16 bits. For example, 70000 becomes
    /// 4464 (70000 − 65536).
    /// </summary>
    public class CommonActionConstants : CommonConstantsBase
    {
        public readonly ushort DUMP_ALL;
        public readonly ushort LOG_CLEAR;
        public readonly ushort LOG_CLEAR_VARIABLES;

        public CommonActionConstants (BionicConstants constants) : base (constants)
        {
            DUMP_ALL = (ushort) Constants.GetConstant("ACTION.DUMP_ALL").LongValue();
            LOG_CLEAR = (ushort) Constants.GetConstant("ACTION.LOG_CLEAR").LongValue();
            LOG_CLEAR_VARIABLES = (ushort) Constants.GetConstant("ACTION.LOG_CLEAR_VARIABLES").LongValue();
        }
    }
    /// <summary>
    /// Report identifiers, also ushort, read from the DEVICE_REPORTS keys.
    /// </summary>
    public class CommonReportConstants: CommonConstantsBase
    {
        public readonly ushort LOG;
        public readonly ushort ERROR;

        public CommonReportConstants (BionicConstants constants) : base (constants)
        {
            LOG = (ushort) Constants.GetConstant("DEVICE_REPORTS.LOG").LongValue();
            ERROR = (ushort) Constants.GetConstant("DEVICE_REPORTS.ERROR").LongValue();
        }
    }

    /// <summary>
    /// Application identifiers held as ushort. Eight keys are read, and a key that does not resolve
    /// fails the constructor as in the other groups.
    /// </summary>
    public class CommonDeviceAppsConstants : CommonConstantsBase
    {
        public readonly ushort RHEO_KNEE_MAIN_APP;
        public readonly ushort RHEO_KNEE4_MAIN_APP;
        public readonly ushort RHEO_KNEE4_DIAG_APP;
        public readonly ushort RHEO_KNEE4_BOOTLOADER;
        public readonly ushort PROPRIO_FOOT_MAIN_APP;
        public readonly ushort POWER_KNEE_MAIN_APP;
        public readonly ushort POWER_KNEE_DIAG_APP;
        public readonly ushort POWER_KNEE_BOOTLOADER;

        public CommonDeviceAppsConstants (BionicConstants constants) : base (constants)
        {
            RHEO_KNEE_MAIN_APP = (ushort) Constants.GetConstant("DEVICE_APPS.RHEO_KNEE_MAIN_APP").LongValue();
            RHEO_KNEE4_MAIN_APP = (ushort) Constants.GetConstant("DEVICE_APPS.RHEO_KNEE4_MAIN_APP").LongValue();
            RHEO_KNEE4_DIAG_APP = (ushort) Constants.GetConstant("DEVICE_APPS.RHEO_KNEE4_DIAG_APP").LongValue();
            RHEO_KNEE4_BOOTLOADER = (ushort) Constants.GetConstant("DEVICE_APPS.RHEO_KNEE4_BOOTLOADER").LongValue();
            PROPRIO_FOOT_MAIN_APP = (ushort) Constants.GetConstant("DEVICE_APPS.PROPRIO_FOOT_MAIN_APP").LongValue();
            POWER_KNEE_MAIN_APP = (ushort) Constants.GetConstant("DEVICE_APPS.POWER_KNEE_MAIN_APP").LongValue();
            POWER_KNEE_DIAG_APP = (ushort) Constants.GetConstant("DEVICE_APPS.POWER_KNEE_DIAG_APP").LongValue();
            POWER_KNEE_BOOTLOADER = (ushort) Constants.GetConstant("DEVICE_APPS.POWER_KNEE_BOOTLOADER").LongValue();
        }
    }
    /// <summary>
    /// System message codes narrowed to byte; each of the four fields comes from its own SYSTEM
    /// key.
    /// </summary>
    public class CommonSystemConstants: CommonConstantsBase
    {
        public readonly byte LOG_MESSAGE;
        public readonly byte LOG_VARIABLE;
        public readonly byte LOG_VARIABLE_BODY;
        public readonly byte LOG_VARIABLE_HEADER;

        public CommonSystemConstants (BionicConstants constants) : base (constants)
        {
            LOG_MESSAGE = (byte) Constants.GetConstant("SYSTEM.LOG_MESSAGE").LongValue();
            LOG_VARIABLE = (byte) Constants.GetConstant("SYSTEM.LOG_VARIABLE").LongValue();
            LOG_VARIABLE_BODY = (byte) Constants.GetConstant("SYSTEM.LOG_VARIABLE_BODY").LongValue();
            LOG_VARIABLE_HEADER = (byte) Constants.GetConstant("SYSTEM.LOG_VARIABLE_HEADER").LongValue();
        }
    }
    /// <summary>
    /// Fifteen datatype codes held as bytes. The constructor assigns DATETIME32 and DATETIME64
    /// last, but every line is independent, so the order carries no meaning.
    /// </summary>
    public class CommonDatatypeConstants: CommonConstantsBase
    {
        public readonly byte DATETIME32;
        public readonly byte DATETIME64;
        public readonly byte BUFFER;
        public readonly byte INT16;
        public readonly byte UINT16;
        public readonly byte INT32;
        public readonly byte INT64;
        public readonly byte UINT32;
        public readonly byte UINT64;
        public readonly byte UINT8;
        public readonly byte INT8;
        public readonly byte BOOL;
        public readonly byte TEXT;
        public readonly byte REAL32;
        public readonly byte REAL64;

        public CommonDatatypeConstants (BionicConstants constants) : base (constants)
        {
            BUFFER = (byte) Constants.GetConstant("DATATYPE.BUFFER").LongValue();
            INT16 = (byte) Constants.GetConstant("DATATYPE.INT16").LongValue();
            UINT16 = (byte) Constants.GetConstant("DATATYPE.UINT16").LongValue();
            INT32 = (byte) Constants.GetConstant("DATATYPE.INT32").LongValue();
            UINT32 = (byte) Constants.GetConstant("DATATYPE.UINT32").LongValue();
            UINT64 = (byte) Constants.GetConstant("DATATYPE.UINT64").LongValue();
            INT64 = (byte) Constants.GetConstant("DATATYPE.INT64").LongValue();
            UINT8 = (byte) Constants.GetConstant("DATATYPE.UINT8").LongValue();
            INT8 = (byte) Constants.GetConstant("DATATYPE.INT8").LongValue();
            BOOL = (byte) Constants.GetConstant("DATATYPE.BOOL").LongValue();
            TEXT = (byte) Constants.GetConstant("DATATYPE.TEXT").LongValue();
            REAL32 = (byte) Constants.GetConstant("DATATYPE.REAL32").LongValue();
            REAL64 = (byte) Constants.GetConstant("DATATYPE.REAL64").LongValue();
            DATETIME32 = (byte) Constants.GetConstant("DATATYPE.DATETIME32").LongValue();
            DATETIME64 = (byte) Constants.GetConstant("DATATYPE.DATETIME64").LongValue();
        }
    }
    /// <summary>
    /// Device codes narrowed to byte and read from the DEVICE keys.
    /// </summary>
    public class CommonDeviceConstants: CommonConstantsBase
    {
        public readonly byte BASE;
        public readonly byte LEG;
        public readonly byte FOOT;
        public readonly byte KNEE;

        public CommonDeviceConstants (BionicConstants constants) : base (constants)
        {
            BASE = (byte) Constants.GetConstant("DEVICE.BASE").LongValue();
            LEG = (byte) Constants.GetConstant("DEVICE.LEG").LongValue();
            FOOT = (byte) Constants.GetConstant("DEVICE.FOOT").LongValue();
            KNEE = (byte) Constants.GetConstant("DEVICE.KNEE").LongValue();
        }
    }
    /// <summary>
    /// Variable flag values narrowed to byte; READ and MANDATORY come from separate keys.
    /// </summary>
    public class CommonVarFlagsConstants: CommonConstantsBase
    {
        public readonly byte READ;
        public readonly byte MANDATORY;

        public CommonVarFlagsConstants (BionicConstants constants) : base (constants)
        {
            READ = (byte) Constants.GetConstant("VARFLAGS.READ").LongValue();
            MANDATORY = (byte) Constants.GetConstant("VARFLAGS.MANDATORY").LongValue();
        }
    }
    /// <summary>
    /// Firmware type identifiers held as ushort, read from the FIRMWARE_TYPE keys.
    /// </summary>
    public class CommonFirmwareTypeConstants: CommonConstantsBase
    {
        public readonly ushort WIRELESS;
        public readonly ushort HOST;
        public readonly ushort BOOTLOADER;
        public readonly ushort SOFTDEVICE;
        public readonly ushort MAIN_APP;
        public readonly ushort DIAGNOSTIC_APP;
        public readonly ushort FPGA;
        public readonly ushort DEVICE_PROFILE;

        public CommonFirmwareTypeConstants (BionicConstants constants) : base (constants)
        {
            WIRELESS = (ushort) Constants.GetConstant("FIRMWARE_TYPE.WIRELESS").LongValue();
            HOST = (ushort) Constants.GetConstant("FIRMWARE_TYPE.HOST").LongValue();
            BOOTLOADER = (ushort) Constants.GetConstant("FIRMWARE_TYPE.BOOTLOADER").LongValue();
            SOFTDEVICE = (ushort) Constants.GetConstant("FIRMWARE_TYPE.SOFTDEVICE").LongValue();
            MAIN_APP = (ushort) Constants.GetConstant("FIRMWARE_TYPE.MAIN_APP").LongValue();
            DIAGNOSTIC_APP = (ushort) Constants.GetConstant("FIRMWARE_TYPE.DIAGNOSTIC_APP").LongValue();
            FPGA = (ushort) Constants.GetConstant("FIRMWARE_TYPE.FPGA").LongValue();
            DEVICE_PROFILE = (ushort) Constants.GetConstant("FIRMWARE_TYPE.DEVICE_PROFILE").LongValue();
        }
    }
    /// <summary>
    /// Unlike the groups above, each lookup uses ?. and ??. When GetConstant returns null,
    /// LongValue is not called and the field falls back to 1, 2 or 4; a returned constant's value
    /// still goes through the byte cast.
    /// </summary>
    public class CommonPermissionConstants: CommonConstantsBase
    {
        public readonly byte USER;
        public readonly byte EXPERT;
        public readonly byte RND;

        public CommonPermissionConstants (BionicConstants constants) : base (constants)
        {
            // For example, with no matching constant USER is 1; with a constant whose value is 8,
            // USER is 8.
            USER = (byte) (Constants.GetConstant("PERMISSONS.USER")?.LongValue() ?? 1);
            EXPERT = (byte) (Constants.GetConstant("PERMISSIONS.EXPERT")?.LongValue() ?? 2);
            RND = (byte) (Constants.GetConstant("PERMISSIONS.RND")?.LongValue() ?? 4);
        }
    }
    /// <summary>
    /// Same fallback pattern as the permission group: 1, 2 or 4 when the lookup returns null.
    /// </summary>
    public class CommonAppConstants: CommonConstantsBase
    {
        public readonly byte USER_APP;
        public readonly byte EXPERT_APP;
        public readonly byte TOOLBOX;

        public CommonAppConstants (BionicConstants constants) : base (constants)
        {
            USER_APP = (byte) (Constants.GetConstant("APPS.USER_APP")?.LongValue() ?? 1);
            EXPERT_APP = (byte) (Constants.GetConstant("APPS.EXPERT_APP")?.LongValue() ?? 2);
            TOOLBOX = (byte) (Constants.GetConstant("APPS.TOOLBOX")?.LongValue() ?? 4);
        }
    }
    /// <summary>
    /// Holds one instance of each group, all built from the same BionicConstants. The fields are
    /// readonly, so a changed set needs a new CommonConstants to be seen.
    /// </summary>
    public class CommonConstants
    {
        public readonly CommonAppConstants APPS;
        public readonly CommonPermissionConstants PERMISSIONS;
        public readonly CommonVariableConstants VAR;
        public readonly CommonActionConstants ACTION;
        public readonly CommonReportConstants DEVICE_REPORTS;
        public readonly CommonFlagsGetVariableConstants FLAGS_GET_VARIABLE;
        public readonly CommonFlagsSetVariableConstants FLAGS_SET_VARIABLE;
        public readonly CommonCmdConstants CMD;
        public readonly CommonFlagsActionConstants FLAGS_ACTION;
        public readonly CommonFlagsActionRetCodeConstants FLAGS_ACTION_RET_CODE;
        public readonly CommonFlagsActionRetConstants FLAGS_ACTION_RET;
        public readonly CommonSystemConstants SYSTEM;
        public readonly CommonFlagsDeviceReportRetConstants FLAGS_DEVICE_REPORT_RET;
        public readonly CommonDatatypeConstants DATATYPE;
        public readonly CommonDeviceConstants DEVICE;
        public readonly CommonVarFlagsConstants VARFLAGS;
        public readonly CommonDeviceAppsConstants DEVICE_APPS;
        public readonly CommonFirmwareTypeConstants FIRMWARE_TYPE;

        /// <summary>
        /// Each group reads only the passed set, so the build order carries no dependency. An
        /// exception from any group propagates, and no CommonConstants reaches the caller.
        /// </summary>
        public CommonConstants (BionicConstants constants) 
        {
            APPS = new CommonAppConstants(constants);
            PERMISSIONS = new CommonPermissionConstants(constants);
            VAR = new CommonVariableConstants(constants);
            ACTION = new CommonActionConstants(constants);
            DEVICE_REPORTS = new CommonReportConstants(constants);
            FLAGS_GET_VARIABLE = new CommonFlagsGetVariableConstants(constants);
            FLAGS_SET_VARIABLE = new CommonFlagsSetVariableConstants(constants);
            CMD = new CommonCmdConstants(constants);
            FLAGS_ACTION = new CommonFlagsActionConstants(constants);
            FLAGS_ACTION_RET_CODE = new CommonFlagsActionRetCodeConstants(constants);
            FLAGS_ACTION_RET = new CommonFlagsActionRetConstants(constants);
            SYSTEM = new CommonSystemConstants(constants);
            FLAGS_DEVICE_REPORT_RET = new CommonFlagsDeviceReportRetConstants(constants);
            DATATYPE = new CommonDatatypeConstants (constants);
            DEVICE = new CommonDeviceConstants (constants);
            VARFLAGS = new CommonVarFlagsConstants (constants);
            DEVICE_APPS = new CommonDeviceAppsConstants (constants);
            FIRMWARE_TYPE = new CommonFirmwareTypeConstants (constants);
        }
    }
}
