/*
 * Empty sealed class that carries no state or behaviour.
 */
namespace Dalreren.Sysanex.Common.Maui.SharedKernel;

public sealed class PersistanceMarker;
