namespace Dalreren.Sysanex.Common.Constants
{
    /// <summary>
    /// Information about a specific device app.
    /// </summary>
    public class DeviceAppInfo
    {
        /// <summary>
        /// The setters are internal, so only this assembly fills in an app's description and
        /// callers only read it.
        /// </summary>
        public string Name { get; internal set; }
        /// <summary>
        /// Value is a long, while the support bitfields and DeviceAppMode below are uint and cannot
        /// hold bits above 31. DeviceAppModeName is the readable name of DeviceAppMode.
        /// </summary>
        public long Value { get; internal set; }

        /// <summary>
        /// A regex string to match FirmwareRevision text to verify against a specific device app.
        /// </summary>
        public string FirmwareRevisionRegex { get; internal set; }

        /// <summary>
        /// A bitfield of supported BULKs for a specific device app. 
        /// For example: Support.Bulks.NVM.REPORT | Support.Bulks.NVM.DATA | Support.Bulks.FUNCTION 
        /// </summary>
        public uint SupportedBulks { get; internal set; }

        /// <summary>
        /// A bitfield of supported variables for a specific device app. 
        /// For example: Support.Variables.GENERAL.APPMODE | Support.Variables.GENERAL.BATTERYSTATUS | Support.Variables.GENERAL.GAIT_PHASE 
        /// </summary>
        public uint SupportedVariables { get; internal set; }

        /// <summary>
        /// A bitfield of supported reports for a specific device app. 
        /// For example: Support.Report.DIGEST | Support.Report.FUNCTION 
        /// </summary>
        public uint SupportedReports { get; internal set; }

        /// <summary>
        /// A bitfield of supported actions for a specific device app. 
        /// For example: Support.Actions.DFU | Support.Actions.CONFIGURATION_IN_USE 
        /// </summary>
        public uint SupportedActions { get; internal set; }

        /// <summary>
        /// The device app mode of a specific device app. For some apps this is an actorCoupling 
        /// For example: for a knee that uses config v2, this would be Constants.DeviceAppMode.KNEE.CONFIG_V2
        /// </summary>
        public uint DeviceAppMode { get; internal set; }

        /// <summary>
        /// The name of the device app mode of a specific device app.
        /// For example: for a knee that uses config v2, this would be "Config V2"
        /// </summary>
        public string DeviceAppModeName { get; internal set; }

        /// <summary>
        /// A bitfield of supported reboot modes for a specific device app. 
        /// For example: Support.RebootAppModes.DFU_CONFIG_V1 | Support.RebootAppModes.DFU_CONFIG_V2 
        /// </summary>
        public uint SupportedRebootModes { get; internal set; }
    }
}
