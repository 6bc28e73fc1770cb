/*
 * Declares an empty public class with a no-op constructor.
 */
namespace Dalreren.Sysanex.Common.Maui;

public class PlatformClass1
{
    public PlatformClass1()
    {
    }
}
