/*
 * Launcher client failure; LauncherClient wraps each caught exception in an Xeption and passes it
 * here.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Clients.Launchers.Exceptions;

public class LauncherClientException : Xeption
{
    public LauncherClientException(Xeption innerException)
        : base("Launcher client error occurred", innerException)
    { }
}
