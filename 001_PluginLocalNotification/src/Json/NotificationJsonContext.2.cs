#pragma warning disable 8600, 8601, 8602, 8603, 8604, 8605, 8618, 8619, 8620, 8631, 8765, 8766, 8767, 8768, 8769

namespace Plugin.LocalNotification.Json
{
    internal partial class NotificationJsonContext : global::System.Text.Json.Serialization.JsonSerializerContext, global::System.Text.Json.Serialization.Metadata.IJsonTypeInfoResolver
    {
        /// <summary>
        /// Builds the two-slot property table for AndroidIcon, with ResourceName in slot 0 and Type
        /// in slot 1. Each slot pairs a typed JsonPropertyInfoValues with delegates that cast the
        /// untyped object back to AndroidIcon, so passing any other object type fails with an
        /// InvalidCastException.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] AndroidIconPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[2];

            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.AndroidOption.AndroidIcon),
                Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.AndroidOption.AndroidIcon)obj).ResourceName,
                Setter = static (obj, value) => ((global::Plugin.LocalNotification.AndroidOption.AndroidIcon)obj).ResourceName = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "ResourceName",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.AndroidOption.AndroidIcon).GetProperty("ResourceName", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info0);
            // Both flags mark ResourceName as non-nullable for reading and writing; the serializer
            // consults them when the options ask it to respect nullable annotations.
            properties[0].IsGetNullable = false;
            properties[0].IsSetNullable = false;

            var info1 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<string?>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.AndroidOption.AndroidIcon),
                Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.AndroidOption.AndroidIcon)obj).Type,
                Setter = static (obj, value) => ((global::Plugin.LocalNotification.AndroidOption.AndroidIcon)obj).Type = value!,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "Type",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.AndroidOption.AndroidIcon).GetProperty("Type", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(string), global::System.Array.Empty<global::System.Type>(), null),
            };

            // Type is described the same way as ResourceName and fills slot 1, with the same
            // non-nullable flags.
            properties[1] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info1);
            properties[1].IsGetNullable = false;
            properties[1].IsSetNullable = false;

            return properties;
        }

        /// <summary>
        /// Writes an AndroidIcon without going through the property table. A null instance becomes
        /// JSON null; otherwise each string is written only when non-null. For example,
        /// ResourceName "app_icon" with a null Type yields an object with one member, and both null
        /// yields an empty object. The keys come from the PropName_ fields, not from PropertyName
        /// above.
        /// </summary>
        private void AndroidIconSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Plugin.LocalNotification.AndroidOption.AndroidIcon? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();

            // Each value is read into a local once, so the null check and the write use the same
            // value.
            var tmpResourceName = value.ResourceName;
            if (tmpResourceName != null)
            {
                writer.WriteString(PropName_resourceName, tmpResourceName);
            }

            var tmpType = value.Type;
            if (tmpType != null)
            {
                writer.WriteString(PropName_type, tmpType);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// The first access asks Options for the AndroidLaunch info and stores it in
        /// _AndroidLaunch. Later accesses return the stored instance without another lookup.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Plugin.LocalNotification.AndroidOption.AndroidLaunch> AndroidLaunch
        {
            get => _AndroidLaunch ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Plugin.LocalNotification.AndroidOption.AndroidLaunch>)Options.GetTypeInfo(typeof(global::Plugin.LocalNotification.AndroidOption.AndroidLaunch));
        }

        /// <summary>
        /// Builds AndroidLaunch metadata for the given options. When
        /// TryGetTypeInfoForRuntimeCustomConverter yields info, that info is used as is and the
        /// object description below is skipped.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Plugin.LocalNotification.AndroidOption.AndroidLaunch> Create_AndroidLaunch(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Plugin.LocalNotification.AndroidOption.AndroidLaunch>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Plugin.LocalNotification.AndroidOption.AndroidLaunch> jsonTypeInfo))
            {
                var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Plugin.LocalNotification.AndroidOption.AndroidLaunch>
                {
                    // Objects come only from the parameterless constructor, so deserialization
                    // sets properties after construction rather than through constructor
                    // parameters.
                    ObjectCreator = static () => new global::Plugin.LocalNotification.AndroidOption.AndroidLaunch(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => AndroidLaunchPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.AndroidOption.AndroidLaunch).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, global::System.Array.Empty<global::System.Type>(), null),
                    SerializeHandler = AndroidLaunchSerializeHandler,
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo(options, objectInfo);
                // A null NumberHandling leaves number handling to the options.
                jsonTypeInfo.NumberHandling = null;
            }

            // Both branches reach this line, so converter-based info is also tagged as coming from
            // this context before it is returned.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }

        /// <summary>
        /// Holds a single entry for the bool InHighPriority. No nullability flags are set because a
        /// bool cannot be null.
        /// </summary>
        private static global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[] AndroidLaunchPropInit(global::System.Text.Json.JsonSerializerOptions options)
        {
            var properties = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfo[1];

            var info0 = new global::System.Text.Json.Serialization.Metadata.JsonPropertyInfoValues<bool>
            {
                IsProperty = true,
                IsPublic = true,
                IsVirtual = false,
                DeclaringType = typeof(global::Plugin.LocalNotification.AndroidOption.AndroidLaunch),
                Converter = null,
                Getter = static obj => ((global::Plugin.LocalNotification.AndroidOption.AndroidLaunch)obj).InHighPriority,
                Setter = static (obj, value) => ((global::Plugin.LocalNotification.AndroidOption.AndroidLaunch)obj).InHighPriority = value,
                IgnoreCondition = null,
                HasJsonInclude = false,
                IsExtensionData = false,
                NumberHandling = null,
                PropertyName = "InHighPriority",
                JsonPropertyName = null,
                AttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.AndroidOption.AndroidLaunch).GetProperty("InHighPriority", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, typeof(bool), global::System.Array.Empty<global::System.Type>(), null),
            };

            properties[0] = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreatePropertyInfo(options, info0);

            return properties;
        }

        /// <summary>
        /// A null instance becomes JSON null. Otherwise InHighPriority is always written, false
        /// included, so every non-null AndroidLaunch serializes to an object with exactly one
        /// boolean member.
        /// </summary>
        private void AndroidLaunchSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Plugin.LocalNotification.AndroidOption.AndroidLaunch? value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }

            writer.WriteStartObject();

            writer.WriteBoolean(PropName_inHighPriority, value.InHighPriority);

            writer.WriteEndObject();
        }

        /// <summary>
        /// Caches in _AndroidOptions on first access, the same way AndroidLaunch does.
        /// </summary>
        public global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Plugin.LocalNotification.AndroidOption.AndroidOptions> AndroidOptions
        {
            get => _AndroidOptions ??= (global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Plugin.LocalNotification.AndroidOption.AndroidOptions>)Options.GetTypeInfo(typeof(global::Plugin.LocalNotification.AndroidOption.AndroidOptions));
        }

        /// <summary>
        /// Follows the same steps as Create_AndroidLaunch. Info from
        /// TryGetTypeInfoForRuntimeCustomConverter wins if present; otherwise a parameterless
        /// creator, a lazily built table from AndroidOptionsPropInit and
        /// AndroidOptionsSerializeHandler describe the type.
        /// </summary>
        private global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Plugin.LocalNotification.AndroidOption.AndroidOptions> Create_AndroidOptions(global::System.Text.Json.JsonSerializerOptions options)
        {
            if (!TryGetTypeInfoForRuntimeCustomConverter<global::Plugin.LocalNotification.AndroidOption.AndroidOptions>(options, out global::System.Text.Json.Serialization.Metadata.JsonTypeInfo<global::Plugin.LocalNotification.AndroidOption.AndroidOptions> jsonTypeInfo))
            {
                var objectInfo = new global::System.Text.Json.Serialization.Metadata.JsonObjectInfoValues<global::Plugin.LocalNotification.AndroidOption.AndroidOptions>
                {
                    ObjectCreator = static () => new global::Plugin.LocalNotification.AndroidOption.AndroidOptions(),
                    ObjectWithParameterizedConstructorCreator = null,
                    PropertyMetadataInitializer = _ => AndroidOptionsPropInit(options),
                    ConstructorParameterMetadataInitializer = null,
                    ConstructorAttributeProviderFactory = static () => typeof(global::Plugin.LocalNotification.AndroidOption.AndroidOptions).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, null, global::System.Array.Empty<global::System.Type>(), null),
                    SerializeHandler = AndroidOptionsSerializeHandler,
                };

                jsonTypeInfo = global::System.Text.Json.Serialization.Metadata.JsonMetadataServices.CreateObjectInfo(options, objectInfo);
                jsonTypeInfo.NumberHandling = null;
            }

            // Both branches set OriginatingResolver here, so either result is tagged with this
            // context.
            jsonTypeInfo.OriginatingResolver = this;
            return jsonTypeInfo;
        }
    }
}
#pragma warning restore 8600, 8601, 8602, 8603, 8604, 8605, 8618, 8619, 8620, 8631, 8765, 8766, 8767, 8768, 8769
