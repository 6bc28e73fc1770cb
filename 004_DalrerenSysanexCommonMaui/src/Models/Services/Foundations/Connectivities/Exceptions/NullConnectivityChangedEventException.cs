/*
 * Reports a null connectivity changed event with a fixed message and no inner exception.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.Connectivities.Exceptions;

public class NullConnectivityChangedEventException : Xeption
{
    public NullConnectivityChangedEventException()
        : base(message: "Connectivity changed event is null")
    { }
}
