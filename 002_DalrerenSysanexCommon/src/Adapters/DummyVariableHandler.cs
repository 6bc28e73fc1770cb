/*
 * Simulates device variables for a dummy adapter. Entries are keyed by peripheral id and variable
 * type id, so each peripheral holds at most one value per variable type. Callers add, get or set
 * entries, and all access to the shared dictionary goes through syncRoot. A background loop
 * started by Start walks the entries. For each one it runs the entry's handler to produce a fresh
 * value, pushes the value to the adapter's variable handler when the entry is flagged for
 * notification, and raises a processed event when the adapter is a DummyAdapter. GetVariable
 * creates a missing entry on demand, filling it through DefaultVariableHandler.
 */
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Peripherals;
using Dalreren.Sysanex.Common.Constants;
using Dalreren.Sysanex.Common.Utils;

namespace Dalreren.Sysanex.Common.Adapters;

/// <summary>
/// Holds one simulated variable, the peripheral it belongs to, whether updates are pushed, and the
/// function that produces its next value.
/// </summary>
internal class DummyVariableInfo
{
    public DummyVariableInfo(Peripheral peripheral, Variable variable, bool notify = false,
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

    public (string, long) Key
    {
        get => MakeKey(Peripheral, Variable);
    }

    /// <summary>
    /// A Variable is built from the string id only to read its type id. Keys made from a string, a
    /// Variable or a number therefore agree.
    /// </summary>
    public static (string, long) MakeKey(Peripheral peripheral, string vid)
    {
        var v = new Variable(vid);
        return MakeKey(peripheral, v.VariableTypeId);
    }

    public static (string, long) MakeKey(Peripheral peripheral, Variable variable)
    {
        return MakeKey(peripheral, variable.VariableTypeId);
    }

    public static (string, long) MakeKey(Peripheral peripheral, long vid)
    {
        // The key is the peripheral's Id with the type id, so two peripherals sharing an Id share
        // entries.
        return new(peripheral.Id, vid);
    }
}

public class DummyVariableHandler
{
    private readonly Random random;
    private bool running;

    /// <summary>
    /// The dictionary is read by the loop thread and written by callers; access goes through syncRoot.
    /// </summary>
    private readonly Dictionary<(string, long), DummyVariableInfo> variableInfos;

    private readonly object syncRoot = new();

    private readonly TimeSpan updateInterval;
    private readonly IPeripheralAdapter adapter;

    public DummyVariableHandler(IPeripheralAdapter peripheralAdapter, TimeSpan updateInterval)
    {
        adapter = peripheralAdapter;
        this.updateInterval = updateInterval;
        // Random.Shared can be used from the loop thread and from callers at the same time.
        random = Random.Shared;
        variableInfos = new();
    }

    public void Clear()
    {
        lock (syncRoot)
        {
            variableInfos.Clear();
        }
    }

    /// <summary>
    /// Returns the stored Variable instance itself, or null when the peripheral has no entry for
    /// that type.
    /// </summary>
    public Variable GetLastValue(Peripheral peripheral, long vid)
    {
        lock (syncRoot)
        {
            if (variableInfos.TryGetValue(DummyVariableInfo.MakeKey(peripheral, vid), out var info))
            {
                return info.Variable;
            }
        }

        return null;
    }

    public DummyVariableHandler AddVariable<T>(Peripheral peripheral, string svid, T value, bool notify = false,
        Func<Variable, Variable> handler = null)
    {
        // The string id is prefixed with "VAR." before it is parsed, so callers pass the bare
        // name.
        var v = new Variable("VAR." + svid);
        v.Set<T>(value);
        return AddVariable(peripheral, v, notify, handler);
    }

    public DummyVariableHandler AddVariable<T>(Peripheral peripheral, long vid, T value, bool notify = false,
        Func<Variable, Variable> handler = null)
    {
        var v = new Variable(vid);
        v.Set<T>(value);
        return AddVariable(peripheral, v, notify, handler);
    }

    /// <summary>
    /// Adding replaces any entry with the same key. A null handler is replaced by
    /// DefaultVariableHandler, so entries added here are always regenerated by the loop. Each
    /// overload returns the handler, which lets calls be chained.
    /// </summary>
    public DummyVariableHandler AddVariable(Peripheral peripheral, Variable v, bool notify, Func<Variable, Variable> handler = null)
    {
        var i = new DummyVariableInfo(peripheral, v)
        {
            Notify = notify,
            Handler = handler ?? DefaultVariableHandler
        };
        lock (syncRoot)
        {
            variableInfos[i.Key] = i;
        }
        return this;
    }

    public void Stop()
    {
        // This only clears the flag. The loop finishes its current pass and delay before it exits.
        running = false;
    }

    /// <summary>
    /// Changes the given variable in place and returns the same instance, giving it a new Id and a
    /// UTC creation time.
    /// </summary>
    public Variable DefaultVariableHandler(Variable variable)
    {
        var variableType = variable.VariableType;
        if (variable.VariableType.IsText)
        {
            variable.Set<string>(variable.VariableType.Name);
        }
        else if (variable.VariableType.IsInt)
        {
            // The upper bound is capped at int.MaxValue so the cast cannot wrap for wider types.
            var v = random.NextInt32((int)variableType.MinValue, (int)Math.Min(variableType.MaxValue, int.MaxValue));
            variable.Set<int>(v);
        }
        else if (variable.VariableType.IsReal)
        {
            var v = random.NextDouble(variableType.MinValue, variableType.MaxValue);
            variable.Set<double>(v);
        }
        else if (variable.VariableType.IsBool)
        {
            // The values 0, 2, 4, 6 and 8 give true, so each outcome has a five-in-ten chance.
            var v = random.Next(10) % 2;
            variable.Set<bool>(v == 0);
        }
        else if (variable.VariableType.IsBuffer)
        {
            // For buffers, the bytes of the type name are used.
            var buffer = System.Text.Encoding.UTF8.GetBytes(variableType.Name);

            variable.Set(buffer, 0, maxSize: 20);
        }
        else
        {
            throw new ArgumentException("Unsuppored variable type: " + variable.VariableType.DataTypeAsText());
        }

        variable.Id = Guid.NewGuid().ToString();
        variable.Created = DateTime.UtcNow;
        return variable;
    }

    public void Start()
    {
        if (running)
        {
            return;
        }

        // The running flag is set inside the task, not before Task.Run returns.
        Task.Run(() =>
        {
            running = true;
            while (running)
            {
                // Taking a snapshot of the keys lets the loop go on while entries are added; a
                // key removed in the meantime is skipped.
                (string, long)[] keys;
                lock (syncRoot)
                {
                    // Only keys are copied under the lock. The handler and notification calls then
                    // run outside it, so a slow handler does not block callers.
                    keys = variableInfos.Keys.ToArray();
                }

                foreach (var p in keys)
                {
                    DummyVariableInfo info;
                    lock (syncRoot)
                    {
                        if (!variableInfos.TryGetValue(p, out info))
                        {
                            continue;
                        }
                    }

                    if (info.Handler != null)
                    {
                        // The handler's result gets a new Id and Created time even when the
                        // handler already set them.
                        var v = info.Handler(info.Variable);
                        v.Created = DateTime.UtcNow;
                        v.Id = Guid.NewGuid().ToString();
                        // The result is written back to the info, so a handler may
                        // return a new Variable instead of changing the one it was given.
                        info.Variable = v;
                    }

                    if (info.Notify)
                    {
                        // This uses the variable just produced, so subscribers see each pass's
                        // value.
                        adapter.VariableHandler.SetLastValue(info.Peripheral, info.Variable);
                    }

                    if (adapter is DummyAdapter dummyAdapter)
                    {
                        dummyAdapter.InvokeVariableProcessed(info.Peripheral, info.Variable);
                    }
                }

                // The wait blocks the pool thread between passes, and each pass lasts at least
                // updateInterval.
                Task.Delay(updateInterval).Wait();
            }
        });
    }

    public Variable GetVariable(Peripheral peripheral, long variableId, byte flags = 0)
    {
        // When both bits are set, enabling wins, because the disable branch is only reached when
        // the enable bit is absent.
        var notify = (flags & BionicConstants.Instance.Common.FLAGS_GET_VARIABLE.ENABLE_NOTIFICATION) > 0;
        var disable = (flags & BionicConstants.Instance.Common.FLAGS_GET_VARIABLE.DISABLE_NOTIFICATION) > 0;
        var key = DummyVariableInfo.MakeKey(peripheral, variableId);
        DummyVariableInfo i;
        lock (syncRoot)
        {
            if (!variableInfos.TryGetValue(key, out i))
            {
                // A variable never added before is created here with the default handler. From
                // then on the loop regenerates its value.
                i = new DummyVariableInfo(peripheral, new Variable(variableId))
                {
                    Notify = notify,
                    Handler = DefaultVariableHandler
                };
                variableInfos[key] = i;
            }
        }

        // The returned variable is the stored instance. Its Id and Created are renewed on every
        // call, but its value changes only in the loop.
        i.Variable.Created = DateTime.UtcNow;
        i.Variable.Id = Guid.NewGuid().ToString();
        if (notify)
        {
            i.Notify = true;
        }
        else if (disable)
        {
            i.Notify = false;
        }

        return i.Variable;
    }

    public void SetVariable(Peripheral peripheral, Variable variable, byte flags = 0)
    {
        // The GET flag constants are reused here for SetVariable.
        var notify = (flags & BionicConstants.Instance.Common.FLAGS_GET_VARIABLE.ENABLE_NOTIFICATION) > 0;
        var key = DummyVariableInfo.MakeKey(peripheral, variable.VariableTypeId);
        lock (syncRoot)
        {
            if (variableInfos.TryGetValue(key, out var i))
            {
                // Notification ends up on only when the enable bit is set and the entry was not
                // already notifying. For example, the bit set on an entry already notifying turns
                // it off, and a clear bit always turns it off.
                i.Notify = notify && (i.Notify == false);
                i.Variable = variable;
            }
            else
            {
                // New entries from this path get no handler, so the loop keeps the set value
                // unchanged instead of regenerating it.
                variableInfos[key] = new DummyVariableInfo(peripheral, variable, notify);
            }
        }
    }
}
