/*
 * Simulates live variable values for a virtual peripheral adapter. Each entry in a map keyed by
 * (peripheral id, variable type id) holds the latest Variable, a notify flag and a handler that
 * produces the next value. AddVariable, GetVariable and SetVariable create or update entries under
 * one lock. Start runs Loop on a dedicated background thread at the configured interval. Loop
 * walks the adapter's notifier list, regenerates each value, pushes notifying entries to the
 * adapter's variable handler and raises VariableProcessed for every id. Nothing updates until
 * Start is called, and disposing the subscription it returns stops the ticks.
 */
using System.Reactive.Concurrency;
using System.Reactive.Linq;

using Dalreren.Sysanex.Common.Constants;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Peripherals;
using Dalreren.Sysanex.Common.Utils;

namespace Dalreren.Sysanex.Common.Adapters;

public class VirtualAdapterHandler
{
	#region private members

	private readonly System.Random random;
	/// <summary>
	/// Every read and write of this map is made under a lock on sync, because Loop runs on the
	/// scheduler thread while callers use their own threads.
	/// </summary>
	private readonly Dictionary<(string PeripheralId, long VariableTypeId), VirtualVariableInfo> variableInfos;
	private readonly object sync = new object();
	private readonly TimeSpan updateInterval;
	private readonly IPeripheralAdapter adapter;

	/// <summary>
	/// A single background thread runs each Loop call in turn, so two ticks never overlap, and it
	/// does not keep the process alive on exit.
	/// </summary>
	private readonly EventLoopScheduler scheduler =
		new EventLoopScheduler(ts => new System.Threading.Thread(ts)
		{
			IsBackground = true,
			Name = "VirtualVariableLoop"
		});

	#endregion

	#region construction

	public VirtualAdapterHandler(IPeripheralAdapter peripheralAdapter, TimeSpan updateInterval)
	{
		adapter = peripheralAdapter;
		this.updateInterval = updateInterval;

		random = System.Random.Shared;
		variableInfos = new Dictionary<(string PeripheralId, long VariableTypeId), VirtualVariableInfo>();
	}

	#endregion

	#region properties

	/// <summary>
	/// Null when the adapter passed in is not a VirtualAdapter.
	/// </summary>
	public VirtualAdapter VirtualAdapter => adapter as VirtualAdapter;

	#endregion

	#region public methods

	public IDisposable Start()
	{
		// Interval ticks arrive on a timer thread, and ObserveOn moves each tick onto the loop
		// thread; the returned subscription is the only handle for stopping the updates.
		return Observable.Interval(updateInterval) // interval 
						 .ObserveOn(scheduler) // all done on scheduler thread since we don't allow parallel in Interval
						 .Subscribe(_ => Loop());

	}

	public void Clear()
	{
		lock (sync)
			variableInfos.Clear();
	}


	/// <summary>
	/// Returns the cached Variable without regenerating it, or null when the pair was never added.
	/// </summary>
	public Variable GetLastValue(Peripheral peripheral, long vid)
	{
		lock (sync)
		{
			if (variableInfos.TryGetValue(VirtualVariableInfo.MakeKey(peripheral, vid), out var info))
				return info.Variable;
		}

		return null;
	}

	public void AddVariable<T>(Peripheral peripheral, string svid, T value, bool notify = false, Func<Variable, Variable> handler = null)
	{
		// The variable is built from the name made by prefixing svid with "VAR.", rather than from
		// a numeric id.
		var longV = new Variable("VAR." + svid);
		longV.Set(value);
		AddVariable(peripheral, longV, notify, handler);
	}

	public void AddVariable<T>(Peripheral peripheral, long vid, T value, bool notify = false, Func<Variable, Variable> handler = null)
	{
		var longV = new Variable(vid);
		longV.Set(value);
		AddVariable(peripheral, longV, notify, handler);
	}

	/// <summary>
	/// Replaces any existing entry with the same key; without a handler the entry uses the random
	/// DefaultVariableHandler on each tick.
	/// </summary>
	public void AddVariable(Peripheral peripheral, Variable v, bool notify, Func<Variable, Variable> handler = null)
	{
		var info = new VirtualVariableInfo(peripheral, v)
		{
			Notify = notify,
			Handler = handler ?? DefaultVariableHandler
		};

		lock (sync)
			variableInfos[info.Key] = info;
	}

	public void Stop()
	{
	}

	/// <summary>
	/// Mutates the given variable in place and returns the same object. It also gives the variable
	/// a new Id and a Created stamp, and throws for data types it does not handle.
	/// </summary>
	public Variable DefaultVariableHandler(Variable variable)
	{
		var vt = variable.VariableType;
		if (variable.VariableType.IsText)
		{
			variable.Set(variable.VariableType.Name);
		}
		else if (variable.VariableType.IsInt)
		{
			// Math.Min caps the upper bound so the cast to int cannot overflow; for example a
			// MaxValue of 1e12 becomes int.MaxValue.
			var value = random.NextInt32((int)vt.MinValue, (int)Math.Min(vt.MaxValue, int.MaxValue));
			variable.Set(value);
		}
		else if (variable.VariableType.IsReal)
		{
			var value = random.NextDouble(vt.MinValue, vt.MaxValue);
			variable.Set(value);
		}
		else if (variable.VariableType.IsBool)
		{
			// Next(10) yields 0 to 9, and five of those ten are even, so the value is true about
			// half the time.
			var value = random.Next(10);
			variable.Set(value % 2 == 0);
		}
		else if (variable.VariableType.IsBuffer)
		{
			var hex = System.Text.Encoding.UTF8.GetBytes(vt.Name);
			variable.Set(hex, 0, 20);
		}
		else
		{
			throw new ArgumentException("Unsuppored variable type: " + variable.VariableType.DataTypeAsText());
		}

		variable.Id = Guid.NewGuid().ToString();
		variable.Created = DateTime.UtcNow;
		return variable;
	}

	#endregion

	#region variables

	public Variable GetVariable(Peripheral peripheral, long variableId, byte flags = 0)
	{
		// If both flags are set, the enable flag wins in the branch below.
		var enableNotification = (flags & BionicConstants.Instance.Common.FLAGS_GET_VARIABLE.ENABLE_NOTIFICATION) > 0;
		var disableNotification = (flags & BionicConstants.Instance.Common.FLAGS_GET_VARIABLE.DISABLE_NOTIFICATION) > 0;
		var keyValue = VirtualVariableInfo.MakeKey(peripheral, variableId);
		lock (sync)
		{
			// A missing entry is created with the default handler and filled at once, so the first
			// read already returns a value.
			if (!variableInfos.TryGetValue(keyValue, out var info))
			{
				info = new VirtualVariableInfo(peripheral, new Variable(variableId))
				{
					Notify = enableNotification,
					Handler = DefaultVariableHandler
				};
				info.Variable = info.Handler(info.Variable);
				variableInfos[keyValue] = info;
			}

			// regenerate created and id for workers because now we're talking to new thread/request
			info.Variable.Created = DateTime.UtcNow;
			info.Variable.Id = Guid.NewGuid().ToString();
			if (enableNotification)
			{
				info.Notify = true;
			}
			else if (disableNotification)
			{
				info.Notify = false;
			}

			return info.Variable;
		}
	}

	/// <summary>
	/// Unlike GetVariable, this toggles notification on an existing entry: Notify is true only if
	/// the enable flag is set and Notify was false. For example, Notify true with the enable flag
	/// gives false, and any call without the flag gives false. The entry keeps its handler but
	/// takes the new variable.
	/// </summary>
	public void SetVariable(Peripheral peripheral, Variable variable, byte flags = 0)
	{
		var enableNotification = (flags & BionicConstants.Instance.Common.FLAGS_GET_VARIABLE.ENABLE_NOTIFICATION) > 0;
		var keyValue = VirtualVariableInfo.MakeKey(peripheral, variable.VariableTypeId);
		lock (sync)
		{
			if (variableInfos.TryGetValue(keyValue, out var info))
			{
				info.Notify = enableNotification && !info.Notify;
				info.Variable = variable;
			}
			else
			{
				variableInfos[keyValue] = new VirtualVariableInfo(peripheral, variable, enableNotification);
			}
		}
	}

	#endregion

	#region private helpers

	private void Loop()
	{
		// Process all variables which have notification categories defined in them, and should be emitted back to the listener.
		foreach (var (peripheralId, variableIds) in VirtualAdapter?.Notifiers)
		{
			// Notifiers whose peripheral is not currently connected are skipped.
			var peripheral = VirtualAdapter.GetConnectedPeripherals().FirstOrDefault(p => p.Id == peripheralId);
			if (peripheral == null)
				continue;

			// Select is lazy, so each lambda runs during the foreach below and takes the lock on
			// its own; the lock is not held while InvokeVariableProcessed runs.
			var infos = variableIds.Select(variableId =>
			{
				lock (sync)
				{
					var key = (peripheralId, variableId);
					if (variableInfos.TryGetValue(key, out var info))
					{
						if (info.Handler != null)
						{
							var updated = info.Handler(info.Variable);
							updated.Created = DateTime.UtcNow;
							updated.Id = Guid.NewGuid().ToString();
							info.Variable = updated;
						}

						if (info.Notify)
						{
							// Only notifying entries update the adapter's last-value store, but
							// every entry is still reported below.
							adapter.VariableHandler.SetLastValue(info.Peripheral, info.Variable);
						}

						return (info.Peripheral, info.Variable);
					}
					else
					{
						// An id with no entry gets a random throwaway value that is not stored, so
						// each tick yields a fresh one.
						var v = new Variable(variableId);
						v.NumValue = System.Random.Shared.Next((int)v.VariableType.MinValue, (int)Math.Min(v.VariableType.MaxValue, int.MaxValue));
						return (peripheral, v);
					}
				}
			});
			foreach (var (p, v) in infos)
				VirtualAdapter?.InvokeVariableProcessed(p, v);
		}
	}

	#endregion
}
