using Mediator;

namespace Dalreren.Sysanex.Common.Maui.SharedKernel.Guards;

/// <summary>
/// A Mediator message that GuardBehavior checks with the matching IGuardEvaluator before its handler runs.
/// </summary>
public interface IGuardedRequest : IMessage;

/// <summary>
/// Marks a request that needs Bluetooth access (BluetoothPermissionGuardEvaluator).
/// </summary>
public interface IRequireBluetoothPermission : IGuardedRequest;

/// <summary>
/// Marks a request that needs network connectivity (ConnectivityRequiredGuardEvaluator).
/// </summary>
public interface IRequireConnectivity : IGuardedRequest;
