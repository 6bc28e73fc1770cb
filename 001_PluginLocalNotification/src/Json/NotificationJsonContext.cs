using Plugin.LocalNotification.AndroidOption;
using Plugin.LocalNotification.iOSOption;
using Plugin.LocalNotification.WindowsOption;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using System.Text.Json;

namespace Plugin.LocalNotification.Json
{
    [JsonSourceGenerationOptions(
        WriteIndented = false,
        PropertyNamingPolicy = JsonKnownNamingPolicy.CamelCase,
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
        NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals)]
    [JsonSerializable(typeof(NotificationRequest))]
    [JsonSerializable(typeof(List<NotificationRequest>))]
    [JsonSerializable(typeof(NotificationImage))]
    [GeneratedCode("System.Text.Json.SourceGeneration", "9.0.12.31616")]
    internal partial class NotificationJsonContext : JsonSerializerContext, IJsonTypeInfoResolver
    {
        private JsonTypeInfo<bool>? _Boolean;
        private JsonTypeInfo<byte[]>? _ByteArray;
        private JsonTypeInfo<double>? _Double;
        private JsonTypeInfo<AndroidAlarmType>? _AndroidAlarmType;
        private JsonTypeInfo<AndroidColor>? _AndroidColor;
        private JsonTypeInfo<AndroidGeofenceOptions>? _AndroidGeofenceOptions;
        private JsonTypeInfo<AndroidIcon>? _AndroidIcon;
        private JsonTypeInfo<AndroidLaunch>? _AndroidLaunch;
        private JsonTypeInfo<AndroidOptions>? _AndroidOptions;
        private JsonTypeInfo<AndroidPendingIntentFlags>? _AndroidPendingIntentFlags;
        private JsonTypeInfo<AndroidPriority>? _AndroidPriority;
        private JsonTypeInfo<AndroidProgressBar>? _AndroidProgressBar;
        private JsonTypeInfo<AndroidScheduleOptions>? _AndroidScheduleOptions;
        private JsonTypeInfo<AndroidVisibilityType>? _AndroidVisibilityType;
        private JsonTypeInfo<iOSGeofenceOptions>? _iOSGeofenceOptions;
        private JsonTypeInfo<iOSOptions>? _iOSOptions;
        private JsonTypeInfo<iOSPriority>? _iOSPriority;
        private JsonTypeInfo<NotificationCategoryType>? _NotificationCategoryType;
        private JsonTypeInfo<NotificationImage>? _NotificationImage;
        private JsonTypeInfo<NotificationRepeat>? _NotificationRepeat;
        private JsonTypeInfo<NotificationRequest>? _NotificationRequest;
        private JsonTypeInfo<NotificationRequestGeofence>? _NotificationRequestGeofence;
        private JsonTypeInfo<NotificationRequestGeofence.GeofenceNotifyOn>? _GeofenceNotifyOn;
        private JsonTypeInfo<NotificationRequestGeofence.Position>? _Position;
        private JsonTypeInfo<NotificationRequestSchedule>? _NotificationRequestSchedule;
        private JsonTypeInfo<WindowsOptions>? _WindowsOptions;
        private JsonTypeInfo<List<NotificationRequest>>? _ListNotificationRequest;
        private JsonTypeInfo<DateTime>? _DateTime;
        private JsonTypeInfo<DateTime?>? _NullableDateTime;
        private JsonTypeInfo<TimeSpan>? _TimeSpan;
        private JsonTypeInfo<TimeSpan?>? _NullableTimeSpan;
        private JsonTypeInfo<int>? _Int32;
        private JsonTypeInfo<int?>? _NullableInt32;
        private JsonTypeInfo<long>? _Int64;
        private JsonTypeInfo<long[]>? _Int64Array;
        private JsonTypeInfo<string>? _String;

        private const global::System.Reflection.BindingFlags InstanceMemberBindingFlags = global::System.Reflection.BindingFlags.Instance | global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic;

        public JsonTypeInfo<bool> Boolean
        {
            get => _Boolean ?? (_Boolean = (JsonTypeInfo<bool>)Options.GetTypeInfo(typeof(bool)));
        }

        private JsonTypeInfo<bool> Create_Boolean(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<bool>(options, out JsonTypeInfo<bool> jsonTypeInfo))
            {
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<bool>(options: options, converter: JsonMetadataServices.BooleanConverter);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        public JsonTypeInfo<byte[]> ByteArray
        {
            get => _ByteArray ?? (_ByteArray = (JsonTypeInfo<byte[]>)Options.GetTypeInfo(typeof(byte[])));
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for the provided type
        /// </summary>
        private JsonTypeInfo<byte[]> Create_ByteArray(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<byte[]>(options, out JsonTypeInfo<byte[]> jsonTypeInfo))
            {
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<byte[]>(options, JsonMetadataServices.ByteArrayConverter);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        public JsonTypeInfo<double> Double
        {
            get => _Double ?? (_Double = (JsonTypeInfo<double>)Options.GetTypeInfo(typeof(double)));
        }

        /// <summary>
        /// Defines the source generated JSON serialization contract metadata for the provided type
        /// </summary>
        private JsonTypeInfo<double> Create_Double(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<double>(options, out JsonTypeInfo<double> jsonTypeInfo))
            {
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<double>(options: options, converter: JsonMetadataServices.DoubleConverter);
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        public JsonTypeInfo<AndroidAlarmType> AndroidAlarmType
        {
            get => _AndroidAlarmType ?? (_AndroidAlarmType = (JsonTypeInfo<AndroidAlarmType>)Options.GetTypeInfo(typeof(AndroidAlarmType)));
        }

        /// <summary>
        /// Type metadata initialization for Plugin.LocalNotification.AndroidOption.AndroidAlarmType
        /// </summary>
        private JsonTypeInfo<AndroidAlarmType> Create_AndroidAlarmType(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<AndroidAlarmType>(options, out JsonTypeInfo<AndroidAlarmType> jsonTypeInfo))
            {
                jsonTypeInfo = JsonMetadataServices.CreateValueInfo<AndroidAlarmType>(options: options, converter: JsonMetadataServices.GetEnumConverter<AndroidAlarmType>(options));
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        public JsonTypeInfo<AndroidColor> AndroidColor
        {
            get => _AndroidColor ?? (_AndroidColor = (JsonTypeInfo<AndroidColor>)Options.GetTypeInfo(typeof(AndroidColor)));
        }

        /// <summary>
        /// Type metadata initialization for Plugin.LocalNotification.AndroidOption.AndroidColor
        /// </summary>
        private JsonTypeInfo<AndroidColor> Create_AndroidColor(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<AndroidColor>(options, out JsonTypeInfo<AndroidColor> jsonTypeInfo))
            {
                JsonObjectInfoValues<AndroidColor> objectInfo = new JsonObjectInfoValues<AndroidColor>
                {
                    ObjectCreator = static () => new global::Plugin.LocalNotification.AndroidOption.AndroidColor(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => AndroidColorPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(AndroidColor).GetConstructor(InstanceMemberBindingFlags, binder: null, global::System.Array.Empty<global::System.Type>(), modifiers: null),
                    SerializeHandler = AndroidColorSerializeHandler
                };

                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<AndroidColor>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        private static JsonPropertyInfo[] AndroidColorPropInit(JsonSerializerOptions options)
        {
            var properties = new JsonPropertyInfo[2];

            var info0 = new JsonPropertyInfoValues<int?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(AndroidColor),
                Converter = null,
                Getter = static (obj) => ((AndroidColor)obj).Argb,
                Setter = static (obj, value) => ((AndroidColor)obj).Argb = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Argb",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(AndroidColor).GetProperty("Argb", InstanceMemberBindingFlags, binder: null, returnType: typeof(int?), global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            properties[0] = JsonMetadataServices.CreatePropertyInfo(options, info0);

            var info1 = new JsonPropertyInfoValues<string>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(AndroidColor),
                Converter = null,
                Getter = static (obj) => ((AndroidColor)obj).ResourceName,
                Setter = static (obj, value) => ((AndroidColor)obj).ResourceName = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "ResourceName",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(AndroidColor).GetProperty("ResourceName", InstanceMemberBindingFlags, binder: null, returnType: typeof(string), global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            properties[1] = JsonMetadataServices.CreatePropertyInfo(options, info1);
            properties[1].IsGetNullable = false;
            properties[1].IsSetNullable = false;

            return properties;
        }

        private void AndroidColorSerializeHandler(Utf8JsonWriter writer, global::Plugin.LocalNotification.AndroidOption.AndroidColor? value)
        {
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();

            int? valueArgb = value.Argb;
            if (valueArgb != null)
            {
                writer.WritePropertyName(PropName_argb);
                JsonSerializer.Serialize(writer, valueArgb, NullableInt32);
            }

            string? valueResourceName = value.ResourceName;
            if (valueResourceName != null)
            {
                writer.WriteString(PropName_resourceName, valueResourceName);
            }

            writer.WriteEndObject();
        }

        public JsonTypeInfo<AndroidGeofenceOptions> AndroidGeofenceOptions
        {
            get => _AndroidGeofenceOptions ?? (_AndroidGeofenceOptions = (JsonTypeInfo<AndroidGeofenceOptions>)Options.GetTypeInfo(typeof(AndroidGeofenceOptions)));
        }

        /// <summary>
        /// Type metadata initialization for Plugin.LocalNotification.AndroidOption.AndroidGeofenceOptions
        /// </summary>
        private JsonTypeInfo<AndroidGeofenceOptions> Create_AndroidGeofenceOptions(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<AndroidGeofenceOptions>(options, out JsonTypeInfo<AndroidGeofenceOptions> jsonTypeInfo))
            {
                JsonObjectInfoValues<AndroidGeofenceOptions> objectInfo = new JsonObjectInfoValues<AndroidGeofenceOptions>
                {
                    ObjectCreator = static () => new global::Plugin.LocalNotification.AndroidOption.AndroidGeofenceOptions(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => AndroidGeofenceOptionsPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(AndroidGeofenceOptions).GetConstructor(InstanceMemberBindingFlags, binder: null, global::System.Array.Empty<global::System.Type>(), modifiers: null),
                    SerializeHandler = AndroidGeofenceOptionsSerializeHandler
                };

                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<AndroidGeofenceOptions>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
        private static JsonPropertyInfo[] AndroidGeofenceOptionsPropInit(JsonSerializerOptions options)
        {
            var properties = new JsonPropertyInfo[3];

            var info0 = new JsonPropertyInfoValues<long>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(AndroidGeofenceOptions),
                Converter = null,
                Getter = static (obj) => ((AndroidGeofenceOptions)obj).ExpirationDurationInMilliseconds,
                Setter = static (obj, value) => ((AndroidGeofenceOptions)obj).ExpirationDurationInMilliseconds = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "ExpirationDurationInMilliseconds",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(AndroidGeofenceOptions).GetProperty("ExpirationDurationInMilliseconds", InstanceMemberBindingFlags, binder: null, returnType: typeof(long), global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            properties[0] = JsonMetadataServices.CreatePropertyInfo(options, info0);

            var info1 = new JsonPropertyInfoValues<int>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(AndroidGeofenceOptions),
                Converter = null,
                Getter = static (obj) => ((AndroidGeofenceOptions)obj).LoiteringDelayMilliseconds,
                Setter = static (obj, value) => ((AndroidGeofenceOptions)obj).LoiteringDelayMilliseconds = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "LoiteringDelayMilliseconds",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(AndroidGeofenceOptions).GetProperty("LoiteringDelayMilliseconds", InstanceMemberBindingFlags, binder: null, returnType: typeof(int), global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            properties[1] = JsonMetadataServices.CreatePropertyInfo(options, info1);

            var info2 = new JsonPropertyInfoValues<int>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(AndroidGeofenceOptions),
                Converter = null,
                Getter = static (obj) => ((AndroidGeofenceOptions)obj).ResponsivenessMilliseconds,
                Setter = static (obj, value) => ((AndroidGeofenceOptions)obj).ResponsivenessMilliseconds = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "ResponsivenessMilliseconds",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(AndroidGeofenceOptions).GetProperty("ResponsivenessMilliseconds", InstanceMemberBindingFlags, binder: null, returnType: typeof(int), global::System.Array.Empty<global::System.Type>(), modifiers: null),
            };
            properties[2] = JsonMetadataServices.CreatePropertyInfo(options, info2);

            return properties;
        }

        private void AndroidGeofenceOptionsSerializeHandler(Utf8JsonWriter writer, global::Plugin.LocalNotification.AndroidOption.AndroidGeofenceOptions? value)
        {
            if (value is null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();

            writer.WriteNumber(PropName_expirationDurationInMilliseconds, value.ExpirationDurationInMilliseconds);
            writer.WriteNumber(PropName_loiteringDelayMilliseconds, value.LoiteringDelayMilliseconds);
            writer.WriteNumber(PropName_responsivenessMilliseconds, value.ResponsivenessMilliseconds);

            writer.WriteEndObject();
        }

        public JsonTypeInfo<AndroidIcon> AndroidIcon
        {
            get => _AndroidIcon ?? (_AndroidIcon = (JsonTypeInfo<AndroidIcon>)Options.GetTypeInfo(typeof(AndroidIcon)));
        }

        /// <summary>
        /// Type metadata initialization for Plugin.LocalNotification.AndroidOption.AndroidIcon
        /// </summary>
        private JsonTypeInfo<AndroidIcon> Create_AndroidIcon(JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<AndroidIcon>(options, out JsonTypeInfo<AndroidIcon> jsonTypeInfo))
            {
                JsonObjectInfoValues<AndroidIcon> objectInfo = new JsonObjectInfoValues<AndroidIcon>
                {
                    ObjectCreator = static () => new global::Plugin.LocalNotification.AndroidOption.AndroidIcon(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => AndroidIconPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(AndroidIcon).GetConstructor(InstanceMemberBindingFlags, binder: null, global::System.Array.Empty<global::System.Type>(), modifiers: null),
                    SerializeHandler = AndroidIconSerializeHandler
                };

                jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<AndroidIcon>(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
