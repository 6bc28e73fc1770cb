/*
 * Event data carrying the Variable that an adapter read or reported.
 */
using Dalreren.Sysanex.Common.Models;

namespace Dalreren.Sysanex.Common.Adapters;

public class GetVariableEventArgs : AdapterEventArgs
{
    public Variable Variable { get; set; }
}
