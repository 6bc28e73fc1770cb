/*
 * Creates telemetry activities (spans) from one static ActivitySource, tags them with peripheral,
 * peripheral-view, navigation-route and authentication details, and records exceptions on
 * whichever activity is current. The constructor builds an OpenTelemetry tracer provider that
 * listens to that source, adds HTTP client instrumentation and Sentry export, and stamps device
 * and app-build resource attributes on everything it exports. ActivitySource.StartActivity returns
 * null when no listener samples the source, so every method that takes an activity uses
 * null-conditional calls and hands the same instance back for chaining. The Create and Start
 * methods turn a model into a tag list before the activity starts; the Enrich methods set the same
 * keys on an activity that already exists.
 */
using System.Diagnostics;
using System.Text.Json;
using OpenTelemetry;
using OpenTelemetry.Instrumentation.Http;
using OpenTelemetry.Metrics;
using OpenTelemetry.Resources;
using OpenTelemetry.Trace;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Peripherals;
using PelteMex.Models.Services.Views.Peripherals;
using Sentry;
using Sentry.OpenTelemetry;
using Action = System.Action;
using Activity = System.Diagnostics.Activity;

namespace PelteMex.Brokers.Activities
{
    public class ActivityBroker : IActivityBroker
    {
        private const string NavigationRouteKey = "navigation.route";
        public const string BionicPeripheralExistsKey = "peripheral.exists";
        public const string BionicPeripheralIdKey = "peripheral.id";
        public const string BionicPeripheralNameKey = "peripheral.name";
        public const string BionicPeripheralDisplayNameKey = "peripheral.displayname";
        public const string BionicPeripheralTypeKey = "peripheral.type";
        public const string BionicPeripheralSideKey = "peripheral.side";
        public const string BionicPeripheralIsConnectedKey = "peripheral.isconnected";
        public const string BionicPeripheralBatteryPercentageKey = "peripheral.batterypercentage";
        public const string BionicPeripheralAutoConnectKey = "peripheral.autoconnect";
        public const string PeripheralViewIdKey = "peripheralview.id";
        public const string PeripheralViewNameKey = "peripheralview.name";
        public const string PeripheralViewFullNameKey = "peripheralview.fullname";
        public const string PeripheralViewTypeKey = "peripheralview.type";
        public const string PeripheralViewSideKey = "peripheralview.side";
        public const string PeripheralViewIsConnectedKey = "peripheralview.isconnected";
        public const string PeripheralViewBatteryPercentageKey = "peripheralview.batterypercentage";
        public const string PeripheralViewBatteryStatusKey = "peripheralview.batterystatus";
        public const string PeripheralViewAutoConnectKey = "peripheralview.autoconnect";
        /// <summary>
        /// Static, so every broker instance starts activities from the same source, and its Name is
        /// the one the tracer provider subscribes to in the constructor.
        /// </summary>
        private static readonly ActivitySource AppActivity = new ActivitySource("dalreren-hotfix");
        public const string IsAuthenticatedKey = "user.authenticated";

        public ActivityBroker()
        {
            // Without a listener on AppActivity.Name, StartActivity returns null. This provider is
            // that listener, so activities only exist once a broker has been constructed.
            Sdk.CreateTracerProviderBuilder()
                .AddSource(AppActivity.Name)
                .ConfigureResource(ConfigureResources)
                .AddHttpClientInstrumentation()
                .AddSentry()
                .Build();
        }

        /// <summary>
        /// Builds the name as "service.method", so ("PeripheralService", "ConnectAsync") gives
        /// "PeripheralService.ConnectAsync". The kind is left at its default and the parent is the
        /// ambient Activity.Current.
        /// </summary>
        public Activity StartActivity(string serviceName, string methodName)
        {
            return AppActivity.StartActivity($"{serviceName}.{methodName}");
        }

        public Activity StartActivity(string activityName, List<KeyValuePair<string, object>> activityTags)
        {
            // Passing default(ActivityContext) as the parent makes the source fall back to
            // Activity.Current as the parent. Passing default(DateTimeOffset) starts the clock
            // now. The tags are given at creation, so samplers can see them.
            return AppActivity.StartActivity(activityName, ActivityKind.Internal, default(ActivityContext), activityTags, null, default(DateTimeOffset));
        }

        public Activity StartActivity(string activityName, ActivityContext context)
        {
            var activityLinks = new List<ActivityLink>() { new ActivityLink(context) }.AsEnumerable();
            // The given context becomes a link, not the parent. The parent is still
            // Activity.Current, which ties the new activity to an unrelated trace without nesting
            // it there.
            return AppActivity.StartActivity(activityName, ActivityKind.Internal, default(ActivityContext), null, activityLinks, default(DateTimeOffset));
        }

        public Activity StartActivity(string activityName, List<KeyValuePair<string, object>> activityTags, List<ActivityLink> activityLinks)
        {
            // Combines start-time tags and links. It is public on the class but absent from
            // IActivityBroker, so callers reach it through CreatePeripheralActivity with a
            // context.
            return AppActivity.StartActivity(activityName, ActivityKind.Internal, default(ActivityContext), activityTags, activityLinks, default(DateTimeOffset));
        }

        public void ConfigureActivityUser(User user)
        {
            // Only the user's Id goes into Sentry's scope. user must be non-null, or the callback
            // throws when it reads user.Id.
            SentrySdk.ConfigureScope(scope =>
            {
                scope.User = new SentryUser()
                {
                    Id = user.Id
                };
            });
        }

        /// <summary>
        /// Runs once, as the constructor's resource callback. PreviousBuild is null on a first
        /// install, so it falls back to an empty string. The service version joins platform, idiom
        /// and build, for example Android, Phone and 42 give "Android-Phone-42".
        /// </summary>
        private static Action<ResourceBuilder> ConfigureResources => resourceBuilder =>
        {
            var tags = new Dictionary<string, object>
            {
                {"device.manufacturer", DeviceInfo.Manufacturer},
                {"device.model.identifier", DeviceInfo.Model},
                {"device.idiom", DeviceInfo.Idiom.ToString()},
                {"os.name", DeviceInfo.Platform.ToString()},
                {"os.version", DeviceInfo.VersionString},
                {"app.build.current", VersionTracking.CurrentBuild},
                {"app.build.previous", VersionTracking.PreviousBuild ?? ""}
            };

            resourceBuilder
                .AddAttributes(tags)
                .AddTelemetrySdk()
                .AddService(
                    serviceName: "dalreren-hotfix",
                    serviceVersion: $"{DeviceInfo.Platform}-{DeviceInfo.Idiom}-{AppInfo.Current.BuildString}");
        };

        public void AddCanceledEvent(Activity activity)
        {
            // A null activity is ignored, so callers can pass the result of StartActivity straight
            // in.
            activity?.AddEvent(new ActivityEvent("Cancelled"));
        }

        /// <summary>
        /// Works on Activity.Current, not on an activity the caller holds. If nothing is current,
        /// neither the status nor the exception is recorded. The status is set before the exception
        /// event is added.
        /// </summary>
        public void RecordException(Exception exception, TagList tagList, ActivityStatusCode status)
        {
            Activity.Current?.SetStatus(status);
            Activity.Current?.AddException(exception, tagList);
        }

        /// <summary>
        /// Always tags exception.Data. If the inner exception itself wraps another exception, only
        /// that deepest second-level one and its message are tagged. Otherwise a direct inner
        /// exception is tagged with its message and its Data serialized to JSON. For example, A
        /// wrapping B wrapping C tags C, while A wrapping only B tags B plus B's data.
        /// </summary>
        public void RecordException(Exception exception, ActivityStatusCode status)
        {
            Activity.Current?.SetStatus(status);
            var tagList = new TagList { { "exception.data", exception.Data } };

            if (exception.InnerException?.InnerException is not null)
            {
                tagList.Add("exception.innerexception", exception.InnerException?.InnerException);
                tagList.Add("exception.innerexception.Message", exception.InnerException?.InnerException.Message);
            }
            else if (exception.InnerException is not null)
            {
                // This branch is the only one that serializes inner Data. The two-level branch
                // above tags only the exception object and its message.
                tagList.Add("exception.innerexception", exception.InnerException);
                tagList.Add("exception.innerexception.Message", exception.InnerException.Message);
                tagList.Add("exception.innerexception.data", JsonSerializer.Serialize(exception.InnerException.Data));
            }

            Activity.Current?.AddException(exception, tagList);
        }

        public Activity EnrichWithNavigationRoute(Activity activity, string route)
        {
            activity?.SetTag(NavigationRouteKey, route);

            return activity;
        }

        /// <summary>
        /// A null peripheral still yields all seven keys, each with a null value.
        /// </summary>
        public Activity CreatePeripheralActivity(string activityName, BionicPeripheral peripheral) => StartActivity(activityName, ConvertToTagList(peripheral));

        public Activity CreatePeripheralActivity(string activityName, BionicPeripheral peripheral, ActivityContext activityContext)
        {
            // Links the new activity to the given context, while its parent stays
            // Activity.Current.
            var links = new List<ActivityLink>() { new ActivityLink(activityContext)};

            return StartActivity(activityName, ConvertToTagList(peripheral), links);
        }

        /// <summary>
        /// Sets the same seven keys as ConvertToTagList, but on an existing activity.
        /// Activity.SetTag removes a tag when the value is null, so a null peripheral clears those
        /// tags rather than adding empty ones.
        /// </summary>
        public Activity EnrichWithPeripheral(Activity activity, BionicPeripheral peripheral)
        {
            activity?.SetTag(BionicPeripheralIdKey, peripheral?.Id);
            activity?.SetTag(BionicPeripheralNameKey, peripheral?.Name);
            activity?.SetTag(BionicPeripheralTypeKey, peripheral?.Type);
            activity?.SetTag(BionicPeripheralSideKey, peripheral?.Side);
            activity?.SetTag(BionicPeripheralIsConnectedKey, peripheral?.IsConnected);
            activity?.SetTag(BionicPeripheralBatteryPercentageKey, peripheral?.BatteryPercentage);
            activity?.SetTag(BionicPeripheralAutoConnectKey, peripheral?.AutoConnect);

            return activity;
        }
        /// <summary>
        /// Writes the same key as EnrichPeripheralActivityWithId below, so either method gives the
        /// same result.
        /// </summary>
        public Activity EnrichWithPeripheralId(Activity activity, string peripheralId)
        {
            activity?.SetTag(BionicPeripheralIdKey, peripheralId);

            return activity;
        }
        public Activity EnrichPeripheralActivityWithId(Activity activity, string peripheralId)
        {
            activity?.SetTag(BionicPeripheralIdKey, peripheralId);

            return activity;
        }

        public Activity EnrichPeripheralActivityWithExists(Activity activity, bool exists)
        {
            // The exists flag is set only here; neither tag-list conversion includes it.
            activity?.SetTag(BionicPeripheralExistsKey, exists);

            return activity;
        }

        /// <summary>
        /// Key order and null handling match EnrichWithPeripheral, so an activity started with
        /// these tags and one enriched later carry the same keys.
        /// </summary>
        private static List<KeyValuePair<string, object>> ConvertToTagList(BionicPeripheral bionicPeripheral) =>
            new List<KeyValuePair<string, object>> {
                new (BionicPeripheralIdKey, bionicPeripheral?.Id),
                new (BionicPeripheralNameKey, bionicPeripheral?.Name),
                new (BionicPeripheralTypeKey, bionicPeripheral?.Type),
                new (BionicPeripheralSideKey, bionicPeripheral?.Side),
                new (BionicPeripheralIsConnectedKey, bionicPeripheral?.IsConnected),
                new (BionicPeripheralBatteryPercentageKey, bionicPeripheral?.BatteryPercentage),
                new (BionicPeripheralAutoConnectKey, bionicPeripheral?.AutoConnect)
            };


        /// <summary>
        /// Starts with four view tags: id, name, type and battery percentage.
        /// </summary>
        public Activity StartPeripheralViewActivity(string activityName, PeripheralView peripheralView) => StartActivity(activityName, ConvertToTagList(peripheralView));

        public Activity EnrichWithPeripheralViewId(Activity activity, string peripheralViewId)
        {
            activity?.SetTag(PeripheralViewIdKey, peripheralViewId);

            return activity;
        }
        /// <summary>
        /// Sets the same four keys as the view ConvertToTagList. Null values remove the tag, as in
        /// EnrichWithPeripheral.
        /// </summary>
        public Activity EnrichWithPeripheralView(Activity activity, PeripheralView peripheralView)
        {
            activity?.SetTag(PeripheralViewIdKey, peripheralView?.Id);
            activity?.SetTag(PeripheralViewNameKey, peripheralView?.Name);
            activity?.SetTag(PeripheralViewTypeKey, peripheralView?.Type);
            activity?.SetTag(PeripheralViewBatteryPercentageKey, peripheralView?.BatteryPercentage);

            return activity;
        }

        private static List<KeyValuePair<string, object>> ConvertToTagList(PeripheralView peripheralView) =>
            new List<KeyValuePair<string, object>> {
                new (PeripheralViewIdKey, peripheralView?.Id),
                new (PeripheralViewNameKey, peripheralView?.Name),
                new (PeripheralViewTypeKey, peripheralView?.Type),
                new (PeripheralViewBatteryPercentageKey, peripheralView?.BatteryPercentage)
            };

        public Activity EnrichUserActivityWithIsAuthenticated(Activity activity, bool isAuthenticated)
        {
            // A plain bool, so this tag is always written when the activity is non-null.
            activity?.SetTag(IsAuthenticatedKey, isAuthenticated);

            return activity;
        }
    }
}
