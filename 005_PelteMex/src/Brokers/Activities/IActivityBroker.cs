/*
 * Declares the telemetry operations the app's services call to start, tag and close out activities
 * and to attach exceptions and the Sentry user. The Enrich methods return the activity they
 * receive so calls can be chained.
 */
using System.Diagnostics;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Peripherals;
using PelteMex.Models.Services.Views.Peripherals;

namespace PelteMex.Brokers.Activities
{
    /// <summary>
    /// Leaves out the overload that takes both tags and links. Callers reach that path only through
    /// the CreatePeripheralActivity overload with a context.
    /// </summary>
    public interface IActivityBroker
    {
        Activity StartActivity(string serviceName, string methodName);
        Activity StartActivity(string activityName, List<KeyValuePair<string, object>> activityTags);
        /// <summary>
        /// The context becomes a link on the new activity, not its parent.
        /// </summary>
        Activity StartActivity(string activityName, ActivityContext context);
        void ConfigureActivityUser(User user);
        void AddCanceledEvent(Activity activity);
        void RecordException(Exception exception, TagList tagList, ActivityStatusCode status);
        /// <summary>
        /// Builds inner-exception tags itself, where the other overload uses the caller's TagList
        /// unchanged.
        /// </summary>
        void RecordException(Exception exception, ActivityStatusCode status);
        Activity EnrichWithNavigationRoute(Activity activity, string route);
        Activity CreatePeripheralActivity(string activityName, BionicPeripheral peripheral);
        Activity EnrichWithPeripheral(Activity activity, BionicPeripheral peripheral);
        Activity EnrichWithPeripheralId(Activity activity, string peripheralId);
        Activity CreatePeripheralActivity(string activityName, BionicPeripheral peripheral, ActivityContext activityContext);
        Activity EnrichPeripheralActivityWithExists(Activity activity, bool exists);
        Activity EnrichPeripheralActivityWithId(Activity activity, string peripheralId);
        Activity StartPeripheralViewActivity(string activityName, PeripheralView peripheralView);
        Activity EnrichWithPeripheralViewId(Activity activity, string peripheralViewId);
        Activity EnrichWithPeripheralView(Activity activity, PeripheralView peripheralView);
        Activity EnrichUserActivityWithIsAuthenticated(Activity activity, bool isAuthenticated);
    }
}
