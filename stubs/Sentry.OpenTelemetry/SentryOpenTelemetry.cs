// Stand-in for the Sentry.OpenTelemetry package (not served here): options.UseOpenTelemetry() makes
// OpenTelemetry the source of Sentry's tracing, and TracerProviderBuilder.AddSentry() adds a
// processor that turns each finished OpenTelemetry activity into a Sentry transaction or span
// through the served Sentry SDK.
using System.Collections.Concurrent;
using System.Diagnostics;
using OpenTelemetry;
using OpenTelemetry.Trace;

namespace Sentry.OpenTelemetry;

public static class SentryOptionsExtensions
{
    internal static volatile bool Enabled;

    /// <summary>Traces come from OpenTelemetry: Sentry's own HTTP spans are switched off so requests are not recorded twice.</summary>
    public static void UseOpenTelemetry(this SentryOptions options)
    {
        options.DisableSentryHttpMessageHandler = true;
        Enabled = true;
    }
}

public static class TracerProviderBuilderExtensions
{
    public static TracerProviderBuilder AddSentry(this TracerProviderBuilder builder) => builder.AddProcessor(new SentrySpanProcessor());
}

/// <summary>A root activity (or one whose parent Sentry does not know) starts a transaction; the others become child spans.</summary>
public class SentrySpanProcessor : BaseProcessor<Activity>
{
    private readonly ConcurrentDictionary<ActivitySpanId, ISpan> spans = new();

    public override void OnStart(Activity activity)
    {
        if (!SentryOptionsExtensions.Enabled || !SentrySdk.IsEnabled)
            return;

        if (activity.ParentSpanId != default && spans.TryGetValue(activity.ParentSpanId, out var parent))
        {
            var child = parent.StartChild(activity.OperationName);
            child.Description = activity.DisplayName;
            spans[activity.SpanId] = child;
            return;
        }

        var context = new TransactionContext(activity.DisplayName, activity.OperationName,
            spanId: SpanId.Parse(activity.SpanId.ToHexString()),
            parentSpanId: activity.ParentSpanId == default ? null : SpanId.Parse(activity.ParentSpanId.ToHexString()),
            traceId: SentryId.Parse(activity.TraceId.ToHexString()));
        spans[activity.SpanId] = SentrySdk.StartTransaction(context);
    }

    public override void OnEnd(Activity activity)
    {
        if (!spans.TryRemove(activity.SpanId, out var span))
            return;

        foreach (var tag in activity.TagObjects)
            span.SetTag(tag.Key, Convert.ToString(tag.Value, System.Globalization.CultureInfo.InvariantCulture) ?? "");
        foreach (var activityEvent in activity.Events)
            span.SetData(activityEvent.Name, activityEvent.Timestamp);

        span.Finish(activity.Status == ActivityStatusCode.Error ? SpanStatus.InternalError : SpanStatus.Ok);
    }
}
