/*
 * Pairs a peripheral with one of its variables, a notify flag and an optional transform. Every
 * lookup key is the tuple (peripheral ID, variable type ID), whether it starts from a string ID, a
 * Variable or a number.
 */
using System;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Peripherals;

namespace Dalreren.Sysanex.Common.Adapters;

internal class VirtualVariableInfo
{
    public VirtualVariableInfo(Peripheral peripheral, Variable variable, bool notify = false,
        Func<Variable, Variable> handler = null)
    {
        Peripheral = peripheral;
        Variable = variable;
        Notify = notify;
        Handler = handler;
    }

    public Peripheral Peripheral { get; set; }
    public Variable Variable { get; set; }
    public bool Notify { get; set; }
    public Func<Variable, Variable> Handler { get; set; }
    /// <summary>
    /// Recomputed on every access, so changing Peripheral or Variable changes the key.
    /// </summary>
    public (string, long) Key => MakeKey(Peripheral, Variable);

    public static (string, long) MakeKey(Peripheral peripheral, string vid)
    {
        // A temporary Variable is built only to read its VariableTypeId, so string IDs produce the
        // same key as the numeric overload.
        var variable = new Variable(vid);
        return MakeKey(peripheral, variable.VariableTypeId);
    }

    public static (string, long) MakeKey(Peripheral peripheral, Variable variable)
    {
        return MakeKey(peripheral, variable.VariableTypeId);
    }

    public static (string, long) MakeKey(Peripheral peripheral, long vid)
    {
        return (peripheral.Id, vid);
    }
}
