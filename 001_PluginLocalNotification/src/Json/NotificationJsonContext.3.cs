/*
 * Describes the properties of AndroidOptions to System.Text.Json, so the serializer can read and
 * write that type through typed getters and setters instead of discovering its members by
 * reflection. Each of the 17 properties gets a JsonPropertyInfoValues record with its CLR name,
 * declaring type, getter, setter and a lazy reflection lookup for its attributes. Each record is
 * then bound to the caller's JsonSerializerOptions through
 * JsonMetadataServices.CreatePropertyInfo. The string, AndroidColor, AndroidIcon and long[]
 * properties are also marked non-null for both reading and writing. The finished descriptors are
 * returned as one array, ordered to match the info0 to info16 numbering.
 */
using System.Text.Json.Serialization;
using System;
using System.Text.Json.Serialization.Metadata;
using System.Text.Json;
using Plugin.LocalNotification.AndroidOption;
using Plugin.LocalNotification.Json;


#nullable disable annotations // Disable nullability for original types.
namespace Plugin.LocalNotification.Json
{
    /// <summary>
    /// Source generation context for  Plugin.LocalNotification.Json.NotificationJsonContext
    /// </summary>
    internal partial class NotificationJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        /// <summary>
        /// Builds a fresh set of descriptors on each call, each tied to the options passed in, so
        /// descriptors built for one options instance are separate from those built for another.
        /// The method only builds metadata and never reads or writes JSON itself.
        /// </summary>
        private static JsonPropertyInfo[] AndroidOptionsPropInit(JsonSerializerOptions options)
        {
            // The array length must equal the number of descriptors assigned below, indexes 0
            // through 16. Adding a property means raising this count and giving the new descriptor
            // the next free index, or the assignment throws IndexOutOfRangeException. The array
            // order is the order of the property list returned to the caller.
            var properties = new JsonPropertyInfo[17];

            // AutoCancel is a plain bool, so it gets no nullability flags. JSON true and false map
            // directly, and a JSON null for this property fails on read with a JsonException
            // because bool cannot hold null.
            var info0 = new JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.AndroidOption.AndroidOptions),
                Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.AndroidOption.AndroidOptions)obj).AutoCancel,
                Setter = static (obj, value) => ((global::Plugin.LocalNotification.AndroidOption.AndroidOptions)obj).AutoCancel = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "AutoCancel",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.AndroidOption.AndroidOptions).GetProperty("AutoCancel", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(bool), global::System.Array.Empty<global::System.Type>(), null),
            };
            // CreatePropertyInfo combines the static description with the options. The options
            // then supply the converter, naming policy, ignore rules and number handling that the
            // record leaves as null.
            properties[0] = JsonMetadataServices.CreatePropertyInfo<bool>(options, info0);

            // ChannelId is a string, the first of the reference-typed properties below that are
            // later marked non-nullable.
            var info1 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.AndroidOption.AndroidOptions),
                Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.AndroidOption.AndroidOptions)obj).ChannelId,
                Setter = static (obj, value) => ((global::Plugin.LocalNotification.AndroidOption.AndroidOptions)obj).ChannelId = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "ChannelId",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.AndroidOption.AndroidOptions).GetProperty("ChannelId", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Binds the ChannelId descriptor to the options, after which its nullability flags can
            // still be adjusted on the returned object.
            properties[1] = JsonMetadataServices.CreatePropertyInfo<string>(options, info1);
            // With IsGetNullable false, writing an AndroidOptions whose ChannelId is null is
            // treated as a violation. System.Text.Json applies this check only when the options
            // enable RespectNullableAnnotations, and then throws JsonException; otherwise null is
            // written as usual.
            properties[1].IsGetNullable = false;
            // The read-side counterpart: under RespectNullableAnnotations, a JSON null for
            // ChannelId throws instead of assigning null to the property. Both flags must be set,
            // because reading and writing are checked separately.
            properties[1].IsSetNullable = false;

            // Color holds an AndroidColor object and, like ChannelId, gets both non-null flags
            // after creation.
            var info2 = new JsonPropertyInfoValues<global::Plugin.LocalNotification.AndroidOption.AndroidColor>
            {
                // IsProperty true, together with IsPublic true, tells the serializer this member
                // is a public property rather than a field. IsVirtual false records that it is not
                // virtual. These flags describe the member and do not change how the getter and
                // setter below are called.
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.AndroidOption.AndroidOptions),
                Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.AndroidOption.AndroidOptions)obj).Color,
                Setter = static (obj, value) => ((global::Plugin.LocalNotification.AndroidOption.AndroidOptions)obj).Color = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Color",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.AndroidOption.AndroidOptions).GetProperty("Color", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(global::Plugin.LocalNotification.AndroidOption.AndroidColor), global::System.Array.Empty<global::System.Type>(), null),
            };
            // The AndroidColor value is written and read by whatever converter the options resolve
            // for that type, because Converter is null.
            properties[2] = JsonMetadataServices.CreatePropertyInfo<global::Plugin.LocalNotification.AndroidOption.AndroidColor>(options, info2);
            // Under RespectNullableAnnotations, serializing an AndroidOptions whose Color is null
            // throws JsonException.
            properties[2].IsGetNullable = false;
            // Under the same option, a JSON null for Color throws on read instead of leaving Color
            // null.
            properties[2].IsSetNullable = false;

            // IconLargeName and IconSmallName share the AndroidIcon type and are described the
            // same way, differing only in name, getter and setter.
            var info3 = new JsonPropertyInfoValues<global::Plugin.LocalNotification.AndroidOption.AndroidIcon>
            {
                // Converter null means no per-property converter. A custom converter for
                // AndroidIcon registered in the options would therefore apply to both icon
                // properties alike.
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.AndroidOption.AndroidOptions),
                Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.AndroidOption.AndroidOptions)obj).IconLargeName,
                Setter = static (obj, value) => ((global::Plugin.LocalNotification.AndroidOption.AndroidOptions)obj).IconLargeName = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "IconLargeName",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.AndroidOption.AndroidOptions).GetProperty("IconLargeName", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(global::Plugin.LocalNotification.AndroidOption.AndroidIcon), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Binds the large-icon descriptor to the options at index 3, the slot after Color.
            properties[3] = JsonMetadataServices.CreatePropertyInfo<global::Plugin.LocalNotification.AndroidOption.AndroidIcon>(options, info3);
            // Marks IconLargeName non-nullable when written, enforced only under
            // RespectNullableAnnotations.
            properties[3].IsGetNullable = false;
            // Marks IconLargeName non-nullable when read, so a JSON null for it throws under that
            // option.
            properties[3].IsSetNullable = false;

            // Second AndroidIcon property; its descriptor is independent, so its flags and
            // accessors can be changed without affecting IconLargeName.
            var info4 = new JsonPropertyInfoValues<global::Plugin.LocalNotification.AndroidOption.AndroidIcon>
            {
                // IgnoreCondition null defers to the options' DefaultIgnoreCondition. For example,
                // with WhenWritingNull set there, a null icon is left out of the output entirely,
                // so the write-side non-null check is not reached for it.
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.AndroidOption.AndroidOptions),
                Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.AndroidOption.AndroidOptions)obj).IconSmallName,
                Setter = static (obj, value) => ((global::Plugin.LocalNotification.AndroidOption.AndroidOptions)obj).IconSmallName = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "IconSmallName",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.AndroidOption.AndroidOptions).GetProperty("IconSmallName", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(global::Plugin.LocalNotification.AndroidOption.AndroidIcon), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Binds the small-icon descriptor at index 4.
            properties[4] = JsonMetadataServices.CreatePropertyInfo<global::Plugin.LocalNotification.AndroidOption.AndroidIcon>(options, info4);
            // Same write-side non-null rule as IconLargeName.
            properties[4].IsGetNullable = false;
            // Same read-side non-null rule as IconLargeName.
            properties[4].IsSetNullable = false;

            // IsGroupSummary is another bool, written as true or false with no nullability flags.
            var info5 = new JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.AndroidOption.AndroidOptions),
                Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.AndroidOption.AndroidOptions)obj).IsGroupSummary,
                Setter = static (obj, value) => ((global::Plugin.LocalNotification.AndroidOption.AndroidOptions)obj).IsGroupSummary = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "IsGroupSummary",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.AndroidOption.AndroidOptions).GetProperty("IsGroupSummary", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(bool), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Bound at index 5 with no extra settings; a missing JSON member leaves the property
            // at whatever value the AndroidOptions instance already holds.
            properties[5] = JsonMetadataServices.CreatePropertyInfo<bool>(options, info5);

            // LaunchApp holds an AndroidLaunch value. Unlike Color and the icons, its descriptor
            // is not given non-null flags after creation.
            var info6 = new JsonPropertyInfoValues<global::Plugin.LocalNotification.AndroidOption.AndroidLaunch>
            {
                // NumberHandling null defers to the options' NumberHandling, so number handling
                // for this property follows the options and is not set here.
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.AndroidOption.AndroidOptions),
                Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.AndroidOption.AndroidOptions)obj).LaunchApp,
                Setter = static (obj, value) => ((global::Plugin.LocalNotification.AndroidOption.AndroidOptions)obj).LaunchApp = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "LaunchApp",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.AndroidOption.AndroidOptions).GetProperty("LaunchApp", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(global::Plugin.LocalNotification.AndroidOption.AndroidLaunch), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Binds LaunchApp at index 6 and returns it unchanged, keeping the serializer's
            // default nullability for its type.
            properties[6] = JsonMetadataServices.CreatePropertyInfo<global::Plugin.LocalNotification.AndroidOption.AndroidLaunch>(options, info6);

            // LaunchAppWhenTapped is a bool. Its PropertyName is matched against JSON after the
            // naming policy is applied, so with a camel-case policy the member is written as
            // launchAppWhenTapped.
            var info7 = new JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.AndroidOption.AndroidOptions),
                Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.AndroidOption.AndroidOptions)obj).LaunchAppWhenTapped,
                Setter = static (obj, value) => ((global::Plugin.LocalNotification.AndroidOption.AndroidOptions)obj).LaunchAppWhenTapped = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "LaunchAppWhenTapped",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.AndroidOption.AndroidOptions).GetProperty("LaunchAppWhenTapped", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(bool), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Bound at index 7 with the same default settings as the other bool properties.
            properties[7] = JsonMetadataServices.CreatePropertyInfo<bool>(options, info7);

            // LedColor is a Nullable of int, so JSON null is a legal value and maps to no value,
            // while a number such as 16711680 maps to that int.
            var info8 = new JsonPropertyInfoValues<global::System.Nullable<int>>
            {
                // JsonPropertyName null means no rename attribute, so the JSON name comes from
                // PropertyName plus the options' naming policy; for example LedColor stays
                // LedColor with no policy.
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.AndroidOption.AndroidOptions),
                Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.AndroidOption.AndroidOptions)obj).LedColor,
                Setter = static (obj, value) => ((global::Plugin.LocalNotification.AndroidOption.AndroidOptions)obj).LedColor = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "LedColor",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.AndroidOption.AndroidOptions).GetProperty("LedColor", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(global::System.Nullable<int>), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Binds LedColor at index 8; the nullable type itself carries null, so no nullability
            // flags are set.
            properties[8] = JsonMetadataServices.CreatePropertyInfo<global::System.Nullable<int>>(options, info8);

            // Ongoing is the last bool property and follows the same true or false mapping.
            var info9 = new JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.AndroidOption.AndroidOptions),
                Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.AndroidOption.AndroidOptions)obj).Ongoing,
                Setter = static (obj, value) => ((global::Plugin.LocalNotification.AndroidOption.AndroidOptions)obj).Ongoing = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Ongoing",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.AndroidOption.AndroidOptions).GetProperty("Ongoing", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(bool), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Bound at index 9 with default settings.
            properties[9] = JsonMetadataServices.CreatePropertyInfo<bool>(options, info9);

            // PendingIntentFlags uses the AndroidPendingIntentFlags type. Its JSON form is chosen
            // by the converter the options supply for that type.
            var info10 = new JsonPropertyInfoValues<global::Plugin.LocalNotification.AndroidOption.AndroidPendingIntentFlags>
            {
                // AttributeProviderFactory runs only when a caller asks for the property's
                // attributes. It finds the property through reflection by name, public or
                // non-public instance binding, exact return type and an empty index-parameter
                // list, so a renamed or retyped property makes the lookup return null.
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.AndroidOption.AndroidOptions),
                Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.AndroidOption.AndroidOptions)obj).PendingIntentFlags,
                Setter = static (obj, value) => ((global::Plugin.LocalNotification.AndroidOption.AndroidOptions)obj).PendingIntentFlags = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "PendingIntentFlags",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.AndroidOption.AndroidOptions).GetProperty("PendingIntentFlags", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(global::Plugin.LocalNotification.AndroidOption.AndroidPendingIntentFlags), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Binds PendingIntentFlags at index 10.
            properties[10] = JsonMetadataServices.CreatePropertyInfo<global::Plugin.LocalNotification.AndroidOption.AndroidPendingIntentFlags>(options, info10);

            // Priority uses the AndroidPriority type and is described with the same default
            // settings.
            var info11 = new JsonPropertyInfoValues<global::Plugin.LocalNotification.AndroidOption.AndroidPriority>
            {
                // HasJsonInclude false and IsExtensionData false mean this is an ordinary member:
                // it is neither forced in by an include attribute nor used to collect unknown JSON
                // members.
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.AndroidOption.AndroidOptions),
                Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.AndroidOption.AndroidOptions)obj).Priority,
                Setter = static (obj, value) => ((global::Plugin.LocalNotification.AndroidOption.AndroidOptions)obj).Priority = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Priority",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.AndroidOption.AndroidOptions).GetProperty("Priority", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(global::Plugin.LocalNotification.AndroidOption.AndroidPriority), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Binds Priority at index 11.
            properties[11] = JsonMetadataServices.CreatePropertyInfo<global::Plugin.LocalNotification.AndroidOption.AndroidPriority>(options, info11);

            // ProgressBar holds an AndroidProgressBar value and, like LaunchApp, receives no
            // non-null flags.
            var info12 = new JsonPropertyInfoValues<global::Plugin.LocalNotification.AndroidOption.AndroidProgressBar>
            {
                // The getter and setter are static lambdas that cast the boxed object to
                // AndroidOptions. An object of any other type would throw InvalidCastException, so
                // these accessors must only be used with AndroidOptions instances.
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.AndroidOption.AndroidOptions),
                Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.AndroidOption.AndroidOptions)obj).ProgressBar,
                Setter = static (obj, value) => ((global::Plugin.LocalNotification.AndroidOption.AndroidOptions)obj).ProgressBar = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "ProgressBar",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.AndroidOption.AndroidOptions).GetProperty("ProgressBar", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(global::Plugin.LocalNotification.AndroidOption.AndroidProgressBar), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Binds ProgressBar at index 12.
            properties[12] = JsonMetadataServices.CreatePropertyInfo<global::Plugin.LocalNotification.AndroidOption.AndroidProgressBar>(options, info12);

            // TimeoutAfter is a nullable TimeSpan. With the built-in converter a five-minute value
            // is written as the string 00:05:00, and JSON null means no timeout value.
            var info13 = new JsonPropertyInfoValues<global::System.Nullable<global::System.TimeSpan>>
            {
                // DeclaringType must match the type the getter and setter cast to, since the
                // serializer pairs this descriptor with AndroidOptions instances.
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.AndroidOption.AndroidOptions),
                Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.AndroidOption.AndroidOptions)obj).TimeoutAfter,
                Setter = static (obj, value) => ((global::Plugin.LocalNotification.AndroidOption.AndroidOptions)obj).TimeoutAfter = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "TimeoutAfter",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.AndroidOption.AndroidOptions).GetProperty("TimeoutAfter", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(global::System.Nullable<global::System.TimeSpan>), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Binds TimeoutAfter at index 13; being a nullable value type, it needs no nullability
            // flags.
            properties[13] = JsonMetadataServices.CreatePropertyInfo<global::System.Nullable<global::System.TimeSpan>>(options, info13);

            // VibrationPattern is an array of long. For example, {0, 500, 250} is written as the
            // JSON array [0,500,250] and read back into a new array.
            var info14 = new JsonPropertyInfoValues<long[]>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.AndroidOption.AndroidOptions),
                Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.AndroidOption.AndroidOptions)obj).VibrationPattern,
                Setter = static (obj, value) => ((global::Plugin.LocalNotification.AndroidOption.AndroidOptions)obj).VibrationPattern = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "VibrationPattern",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.AndroidOption.AndroidOptions).GetProperty("VibrationPattern", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(long[]), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Binds VibrationPattern at index 14.
            properties[14] = JsonMetadataServices.CreatePropertyInfo<long[]>(options, info14);
            // Under RespectNullableAnnotations, writing a null VibrationPattern throws; an empty
            // array is still allowed and is written as [].
            properties[14].IsGetNullable = false;
            // Under the same option, a JSON null for VibrationPattern throws on read instead of
            // clearing the array.
            properties[14].IsSetNullable = false;

            // VisibilityType uses the AndroidVisibilityType type, with its JSON form chosen by the
            // options' converter for that type.
            var info15 = new JsonPropertyInfoValues<global::Plugin.LocalNotification.AndroidOption.AndroidVisibilityType>
            {
                // Like every entry here, this record leaves converter, ignore condition, number
                // handling and JSON name to the options, so changing those options changes this
                // property's JSON form.
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.AndroidOption.AndroidOptions),
                Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.AndroidOption.AndroidOptions)obj).VisibilityType,
                Setter = static (obj, value) => ((global::Plugin.LocalNotification.AndroidOption.AndroidOptions)obj).VisibilityType = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "VisibilityType",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.AndroidOption.AndroidOptions).GetProperty("VisibilityType", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(global::Plugin.LocalNotification.AndroidOption.AndroidVisibilityType), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Binds VisibilityType at index 15.
            properties[15] = JsonMetadataServices.CreatePropertyInfo<global::Plugin.LocalNotification.AndroidOption.AndroidVisibilityType>(options, info15);

            // When is a nullable DateTime. The built-in converter writes a value as an ISO 8601
            // string, and JSON null leaves the property without a value.
            var info16 = new JsonPropertyInfoValues<global::System.Nullable<global::System.DateTime>>
            {
                // This is the last of the 17 records, so its index, 16, is the array's final slot;
                // any property added after it needs the array length raised.
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.AndroidOption.AndroidOptions),
                Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.AndroidOption.AndroidOptions)obj).When,
                Setter = static (obj, value) => ((global::Plugin.LocalNotification.AndroidOption.AndroidOptions)obj).When = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "When",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.AndroidOption.AndroidOptions).GetProperty("When", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(global::System.Nullable<global::System.DateTime>), global::System.Array.Empty<global::System.Type>(), null),
            };
            // Binds When at index 16, filling the last slot so no entry in the array is left null.
            properties[16] = JsonMetadataServices.CreatePropertyInfo<global::System.Nullable<global::System.DateTime>>(options, info16);

            // Returns the filled array. Its order follows the info0 to info16 numbering, which is
            // alphabetical by property name.
            return properties;
        }
    }
}
