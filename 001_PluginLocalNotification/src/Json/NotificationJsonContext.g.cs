using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Numerics;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace Plugin.LocalNotification.Json
{
    internal partial class NotificationJsonContext : JsonSerializerContext, IJsonTypeInfoResolver
    {
        private void AndroidOptionsSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, Plugin.LocalNotification.AndroidOption.AndroidOptions? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            writer.WriteBoolean(PropName_autoCancel, value.AutoCancel);
            if (value.ChannelId is string ChannelIdValue)
            {
                writer.WriteString(PropName_channelId, ChannelIdValue);
            }

            if (value.Color is global::Plugin.LocalNotification.AndroidOption.AndroidColor ColorValue)
            {
                writer.WritePropertyName(PropName_color);
                AndroidColorSerializeHandler(writer, ColorValue);
            }

            if (value.IconLargeName is global::Plugin.LocalNotification.AndroidOption.AndroidIcon IconLargeNameValue)
            {
                writer.WritePropertyName(PropName_iconLargeName);
                AndroidIconSerializeHandler(writer, IconLargeNameValue);
            }

            if (value.IconSmallName is global::Plugin.LocalNotification.AndroidOption.AndroidIcon IconSmallNameValue)
            {
                writer.WritePropertyName(PropName_iconSmallName);
                AndroidIconSerializeHandler(writer, IconSmallNameValue);
            }

            writer.WriteBoolean(PropName_isGroupSummary, value.IsGroupSummary);
            if (value.LaunchApp is global::Plugin.LocalNotification.AndroidOption.AndroidLaunch LaunchAppValue)
            {
                writer.WritePropertyName(PropName_launchApp);
                AndroidLaunchSerializeHandler(writer, LaunchAppValue);
            }

            writer.WriteBoolean(PropName_launchAppWhenTapped, value.LaunchAppWhenTapped);
            if (value.LedColor is int LedColorValue)
            {
                writer.WritePropertyName(PropName_ledColor);
                JsonSerializer.Serialize<int?>(writer, LedColorValue, NullableInt32);
            }

            writer.WriteBoolean(PropName_ongoing, value.Ongoing);
            writer.WritePropertyName(PropName_pendingIntentFlags);
            JsonSerializer.Serialize(writer, value.PendingIntentFlags, AndroidPendingIntentFlags);
            writer.WritePropertyName(PropName_priority);
            JsonSerializer.Serialize(writer, value.Priority, AndroidPriority);
            if (value.ProgressBar is global::Plugin.LocalNotification.AndroidOption.AndroidProgressBar ProgressBarValue)
            {
                writer.WritePropertyName(PropName_progressBar);
                AndroidProgressBarSerializeHandler(writer, ProgressBarValue);
            }

            if (value.TimeoutAfter is global::System.TimeSpan TimeoutAfterValue)
            {
                writer.WritePropertyName(PropName_timeoutAfter);
                JsonSerializer.Serialize<global::System.TimeSpan?>(writer, TimeoutAfterValue, NullableTimeSpan);
            }

            if (value.VibrationPattern is global::System.Int64[] VibrationPatternValue)
            {
                writer.WritePropertyName(PropName_vibrationPattern);
                Int64ArraySerializeHandler(writer, VibrationPatternValue);
            }

            writer.WritePropertyName(PropName_visibilityType);
            JsonSerializer.Serialize(writer, value.VisibilityType, AndroidVisibilityType);
            if (value.When is global::System.DateTime WhenValue)
            {
                writer.WritePropertyName(PropName_when);
                JsonSerializer.Serialize<global::System.DateTime?>(writer, WhenValue, NullableDateTime);
            }

            writer.WriteEndObject();
        }
        public JsonTypeInfo<global::Plugin.LocalNotification.AndroidOption.AndroidPendingIntentFlags> AndroidPendingIntentFlags
        {
            get => _AndroidPendingIntentFlags ??= (JsonTypeInfo<global::Plugin.LocalNotification.AndroidOption.AndroidPendingIntentFlags>)Options.GetTypeInfo(typeof(global::Plugin.LocalNotification.AndroidOption.AndroidPendingIntentFlags));
        }

        private JsonTypeInfo<global::Plugin.LocalNotification.AndroidOption.AndroidPendingIntentFlags> Create_AndroidPendingIntentFlags(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Plugin.LocalNotification.AndroidOption.AndroidPendingIntentFlags>(options, out JsonTypeInfo<global::Plugin.LocalNotification.AndroidOption.AndroidPendingIntentFlags> jsonTypeInfo))
            {
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<global::Plugin.LocalNotification.AndroidOption.AndroidPendingIntentFlags>(options, JsonMetadataServices.GetEnumConverter<global::Plugin.LocalNotification.AndroidOption.AndroidPendingIntentFlags>(options));
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        public JsonTypeInfo<global::Plugin.LocalNotification.AndroidOption.AndroidPriority> AndroidPriority
        {
            get => _AndroidPriority ??= (JsonTypeInfo<global::Plugin.LocalNotification.AndroidOption.AndroidPriority>)Options.GetTypeInfo(typeof(global::Plugin.LocalNotification.AndroidOption.AndroidPriority));
        }

        private JsonTypeInfo<global::Plugin.LocalNotification.AndroidOption.AndroidPriority> Create_AndroidPriority(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Plugin.LocalNotification.AndroidOption.AndroidPriority>(options, out JsonTypeInfo<global::Plugin.LocalNotification.AndroidOption.AndroidPriority> jsonTypeInfo))
            {
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<global::Plugin.LocalNotification.AndroidOption.AndroidPriority>(options, JsonMetadataServices.GetEnumConverter<global::Plugin.LocalNotification.AndroidOption.AndroidPriority>(options));
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        public JsonTypeInfo<global::Plugin.LocalNotification.AndroidOption.AndroidProgressBar> AndroidProgressBar
        {
            get => _AndroidProgressBar ??= (JsonTypeInfo<global::Plugin.LocalNotification.AndroidOption.AndroidProgressBar>)Options.GetTypeInfo(typeof(global::Plugin.LocalNotification.AndroidOption.AndroidProgressBar));
        }

        private JsonTypeInfo<global::Plugin.LocalNotification.AndroidOption.AndroidProgressBar> Create_AndroidProgressBar(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Plugin.LocalNotification.AndroidOption.AndroidProgressBar>(options, out JsonTypeInfo<global::Plugin.LocalNotification.AndroidOption.AndroidProgressBar> jsonTypeInfo))
            {
                JsonObjectInfoValues<global::Plugin.LocalNotification.AndroidOption.AndroidProgressBar> objectInfo = new()
                {
                    ObjectCreator = static () => new global::Plugin.LocalNotification.AndroidOption.AndroidProgressBar(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => AndroidProgressBarPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.AndroidOption.AndroidProgressBar).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, binder: null, global::System.Array.Empty<global::System.Type>(), modifiers: null),
                    SerializeHandler = AndroidProgressBarSerializeHandler
                };

                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<global::Plugin.LocalNotification.AndroidOption.AndroidProgressBar>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private static JsonPropertyInfo[] AndroidProgressBarPropInit(JsonSerializerOptions options)
        {
            var properties = new JsonPropertyInfo[3];
            var info0 = new JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.AndroidOption.AndroidProgressBar),
                Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.AndroidOption.AndroidProgressBar)obj).IsIndeterminate,
                Setter = static (obj, value) => ((global::Plugin.LocalNotification.AndroidOption.AndroidProgressBar)obj).IsIndeterminate = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "IsIndeterminate",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.AndroidOption.AndroidProgressBar).GetProperty("IsIndeterminate", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, binder: null, typeof(bool), global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            properties[0] = JsonMetadataServices.CreatePropertyInfo<bool>(options, info0);
            var info1 = new JsonPropertyInfoValues<global::System.Int32>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.AndroidOption.AndroidProgressBar),
                Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.AndroidOption.AndroidProgressBar)obj).Max,
                Setter = static (obj, value) => ((global::Plugin.LocalNotification.AndroidOption.AndroidProgressBar)obj).Max = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Max",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.AndroidOption.AndroidProgressBar).GetProperty("Max", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, binder: null, typeof(global::System.Int32), global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            properties[1] = JsonMetadataServices.CreatePropertyInfo<global::System.Int32>(options, info1);
            var info2 = new JsonPropertyInfoValues<global::System.Int32>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.AndroidOption.AndroidProgressBar),
                Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.AndroidOption.AndroidProgressBar)obj).Progress,
                Setter = static (obj, value) => ((global::Plugin.LocalNotification.AndroidOption.AndroidProgressBar)obj).Progress = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Progress",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.AndroidOption.AndroidProgressBar).GetProperty("Progress", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, binder: null, typeof(global::System.Int32), global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            properties[2] = JsonMetadataServices.CreatePropertyInfo<global::System.Int32>(options, info2);
            return properties;
        }

        private void AndroidProgressBarSerializeHandler(Utf8JsonWriter writer, global::Plugin.LocalNotification.AndroidOption.AndroidProgressBar? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            writer.WriteBoolean(PropName_isIndeterminate, value.IsIndeterminate);
            writer.WriteNumber(PropName_max, value.Max);
            writer.WriteNumber(PropName_progress, value.Progress);
            writer.WriteEndObject();
        }
        public JsonTypeInfo<global::Plugin.LocalNotification.AndroidOption.AndroidScheduleOptions> AndroidScheduleOptions
        {
            get => _AndroidScheduleOptions ??= (JsonTypeInfo<global::Plugin.LocalNotification.AndroidOption.AndroidScheduleOptions>)Options.GetTypeInfo(typeof(global::Plugin.LocalNotification.AndroidOption.AndroidScheduleOptions));
        }

        private JsonTypeInfo<global::Plugin.LocalNotification.AndroidOption.AndroidScheduleOptions> Create_AndroidScheduleOptions(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Plugin.LocalNotification.AndroidOption.AndroidScheduleOptions>(options, out JsonTypeInfo<global::Plugin.LocalNotification.AndroidOption.AndroidScheduleOptions> jsonTypeInfo))
            {
                JsonObjectInfoValues<global::Plugin.LocalNotification.AndroidOption.AndroidScheduleOptions> objectInfo = new()
                {
                    ObjectCreator = static () => new global::Plugin.LocalNotification.AndroidOption.AndroidScheduleOptions(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => AndroidScheduleOptionsPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.AndroidOption.AndroidScheduleOptions).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, binder: null, global::System.Array.Empty<global::System.Type>(), modifiers: null),
                    SerializeHandler = AndroidScheduleOptionsSerializeHandler
                };

                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<global::Plugin.LocalNotification.AndroidOption.AndroidScheduleOptions>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        private static JsonPropertyInfo[] AndroidScheduleOptionsPropInit(JsonSerializerOptions options)
        {
            var properties = new JsonPropertyInfo[2];
            var info0 = new JsonPropertyInfoValues<global::Plugin.LocalNotification.AndroidOption.AndroidAlarmType>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.AndroidOption.AndroidScheduleOptions),
                Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.AndroidOption.AndroidScheduleOptions)obj).AlarmType,
                Setter = static (obj, value) => ((global::Plugin.LocalNotification.AndroidOption.AndroidScheduleOptions)obj).AlarmType = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "AlarmType",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.AndroidOption.AndroidScheduleOptions).GetProperty("AlarmType", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, binder: null, typeof(global::Plugin.LocalNotification.AndroidOption.AndroidAlarmType), global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            properties[0] = JsonMetadataServices.CreatePropertyInfo<global::Plugin.LocalNotification.AndroidOption.AndroidAlarmType>(options, info0);
            var info1 = new JsonPropertyInfoValues<global::System.TimeSpan>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.AndroidOption.AndroidScheduleOptions),
                Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.AndroidOption.AndroidScheduleOptions)obj).AllowedDelay,
                Setter = static (obj, value) => ((global::Plugin.LocalNotification.AndroidOption.AndroidScheduleOptions)obj).AllowedDelay = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "AllowedDelay",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.AndroidOption.AndroidScheduleOptions).GetProperty("AllowedDelay", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, binder: null, typeof(global::System.TimeSpan), global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            properties[1] = JsonMetadataServices.CreatePropertyInfo<global::System.TimeSpan>(options, info1);
            return properties;
        }

        private void AndroidScheduleOptionsSerializeHandler(Utf8JsonWriter writer, global::Plugin.LocalNotification.AndroidOption.AndroidScheduleOptions? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();
            writer.WritePropertyName(PropName_alarmType);
            JsonSerializer.Serialize(writer, value.AlarmType, AndroidAlarmType);
            writer.WritePropertyName(PropName_allowedDelay);
            JsonSerializer.Serialize(writer, value.AllowedDelay, TimeSpan);
            writer.WriteEndObject();
        }
        public JsonTypeInfo<global::Plugin.LocalNotification.AndroidOption.AndroidVisibilityType> AndroidVisibilityType
        {
            get => _AndroidVisibilityType ??= (JsonTypeInfo<global::Plugin.LocalNotification.AndroidOption.AndroidVisibilityType>)Options.GetTypeInfo(typeof(global::Plugin.LocalNotification.AndroidOption.AndroidVisibilityType));
        }

        private JsonTypeInfo<global::Plugin.LocalNotification.AndroidOption.AndroidVisibilityType> Create_AndroidVisibilityType(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Plugin.LocalNotification.AndroidOption.AndroidVisibilityType>(options, out JsonTypeInfo<global::Plugin.LocalNotification.AndroidOption.AndroidVisibilityType> jsonTypeInfo))
            {
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<global::Plugin.LocalNotification.AndroidOption.AndroidVisibilityType>(options, JsonMetadataServices.GetEnumConverter<global::Plugin.LocalNotification.AndroidOption.AndroidVisibilityType>(options));
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        public JsonTypeInfo<global::Plugin.LocalNotification.iOSOption.iOSGeofenceOptions> iOSGeofenceOptions
        {
            get => _iOSGeofenceOptions ??= (JsonTypeInfo<global::Plugin.LocalNotification.iOSOption.iOSGeofenceOptions>)Options.GetTypeInfo(typeof(global::Plugin.LocalNotification.iOSOption.iOSGeofenceOptions));
        }

        private JsonTypeInfo<global::Plugin.LocalNotification.iOSOption.iOSGeofenceOptions> Create_iOSGeofenceOptions(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Plugin.LocalNotification.iOSOption.iOSGeofenceOptions>(options, out JsonTypeInfo<global::Plugin.LocalNotification.iOSOption.iOSGeofenceOptions> jsonTypeInfo))
            {
                JsonObjectInfoValues<global::Plugin.LocalNotification.iOSOption.iOSGeofenceOptions> objectInfo = new()
                {
                    ObjectCreator = static () => new global::Plugin.LocalNotification.iOSOption.iOSGeofenceOptions(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => iOSGeofenceOptionsPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.iOSOption.iOSGeofenceOptions).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.NonPublic, binder: null, global::System.Array.Empty<global::System.Type>(), modifiers: null),
                    SerializeHandler = iOSGeofenceOptionsSerializeHandler
                };

                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<global::Plugin.LocalNotification.iOSOption.iOSGeofenceOptions>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
