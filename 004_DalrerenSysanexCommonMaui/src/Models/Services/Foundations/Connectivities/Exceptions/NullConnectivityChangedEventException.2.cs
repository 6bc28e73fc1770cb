/*
 * Raised without an inner cause when a connectivity change event arrives as null; the message is
 * fixed.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.Connectivities.Exceptions
{
    public class NullConnectivityChangedEventException : Xeption
    {
        /// <summary>
        /// Change arg is null
        /// </summary>
        public NullConnectivityChangedEventException()
             : base("Connectivity changed event is null")
        { }
    }
}
