/*
 * Event data for adapters that adds an optional action and peripheral to the base connection
 * status and exception.
 */
using Dalreren.Sysanex.Common.Models.Actions;
using Dalreren.Sysanex.Common.Models.Peripherals;

namespace Dalreren.Sysanex.Common.Adapters
{
    public class ActionEventArgs : AdapterEventArgs
    {
        public Models.Actions.Action? Action { get; set; }

        public Peripheral? Peripheral { get; set; }
    }
}
