/*
 * Supplies System.Text.Json metadata for the peripheral-statistics request, response and section
 * models on the broker's nested JsonSerializerContext, so their properties and write order come
 * from fixed descriptions rather than member discovery at run time. The public accessors fetch a
 * JsonTypeInfo from Options once and cache it. Each Create_ method builds that info from a
 * parameterless constructor, a property initializer and, where one exists, a serialize handler.
 * The handlers write objects straight to a Utf8JsonWriter, and the response handler passes its
 * Sections list to a list handler that covers StatisticSection elements.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using Microsoft.Extensions.Logging;
using Dalreren.Sysanex.Common.Brokers.Loggings;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.PeripheralStatistics;
using Dalreren.Sysanex.Common.Models.Presets;
using Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications;
using Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis;
using Dalreren.Sysanex.Common.Models.Web;

namespace Dalreren.Sysanex.Common.Brokers.CloudApis
{
    internal partial class CloudApiBroker : ICloudApiBroker
    {
        internal sealed partial class ApiJsonContext : JsonSerializerContext
        {
            /// <summary>
            /// Describes the four request properties in declaration order: PeripheralIds, UserId,
            /// Language and IsTablet. The array index of each entry matches its position in that
            /// list. The options are passed through so each JsonPropertyInfo is bound to the same
            /// JsonSerializerOptions as the owning type info.
            /// </summary>
            private static JsonPropertyInfo[] PeripheralStatisticRequestPropInit(JsonSerializerOptions options)
            {
                // The size must equal the number of properties described below. A fifth entry
                // would need a larger array, or the assignment would throw
                // IndexOutOfRangeException.
                JsonPropertyInfo[] properties = new JsonPropertyInfo[4];

                // The getter and setter cast the untyped instance back to
                // PeripheralStatisticRequest. The setter's null-forgiving operator lets a JSON
                // null reach PeripheralIds without a nullable-annotation warning.
                var info0 = new JsonPropertyInfoValues<string[]>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(PeripheralStatisticRequest),
                    Converter = null,
                    Getter = static obj => ((PeripheralStatisticRequest)obj).PeripheralIds,
                    Setter = static (obj, value) => ((PeripheralStatisticRequest)obj).PeripheralIds = value!,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "PeripheralIds",
                    JsonPropertyName = null,
                    AttributeProviderFactory = static () => typeof(PeripheralStatisticRequest).GetProperty("PeripheralIds", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(string[]), Array.Empty<Type>(), null),
                };
                // The lambdas used here are static and capture nothing. AttributeProviderFactory
                // is only invoked when attribute data is asked for, so the reflection lookup does
                // not run while the metadata is being built.
                properties[0] = JsonMetadataServices.CreatePropertyInfo<string[]>(options, info0);
                // UserId is described with null accessors and IgnoreCondition Always. It is
                // therefore never written and never read from incoming JSON, and a UserId value in
                // a payload is skipped rather than set on the request.
                var info1 = new JsonPropertyInfoValues<string>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(PeripheralStatisticRequest),
                    Converter = null,
                    Getter = null, // Property is ignored.
                    Setter = null,
                    IgnoreCondition = JsonIgnoreCondition.Always,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "UserId",
                    JsonPropertyName = null,
                    AttributeProviderFactory = static () => typeof(PeripheralStatisticRequest).GetProperty("UserId", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(string), Array.Empty<Type>(), null),
                };
                // The ignored property still takes a slot, index 1, so the indexes of the
                // remaining properties stay in declaration order.
                properties[1] = JsonMetadataServices.CreatePropertyInfo<string>(options, info1);
                var info2 = new JsonPropertyInfoValues<string>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(PeripheralStatisticRequest),
                    Converter = null,
                    Getter = static obj => ((PeripheralStatisticRequest)obj).Language,
                    Setter = static (obj, value) => ((PeripheralStatisticRequest)obj).Language = value!,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "Language",
                    JsonPropertyName = null,
                    AttributeProviderFactory = static () => typeof(PeripheralStatisticRequest).GetProperty("Language", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(string), Array.Empty<Type>(), null),
                };
                properties[2] = JsonMetadataServices.CreatePropertyInfo<string>(options, info2);
                // IsTablet is a non-nullable bool, so its setter needs no null-forgiving operator.
                // A JSON null for this property cannot be assigned to the bool.
                var info3 = new JsonPropertyInfoValues<bool>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(PeripheralStatisticRequest),
                    Converter = null,
                    Getter = static obj => ((PeripheralStatisticRequest)obj).IsTablet,
                    Setter = static (obj, value) => ((PeripheralStatisticRequest)obj).IsTablet = value,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "IsTablet",
                    JsonPropertyName = null,
                    AttributeProviderFactory = static () => typeof(PeripheralStatisticRequest).GetProperty("IsTablet", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(bool), Array.Empty<Type>(), null),
                };
                properties[3] = JsonMetadataServices.CreatePropertyInfo<bool>(options, info3);

                return properties;
            }

            /// <summary>
            /// Writes a request directly without walking the property metadata. The output order is
            /// PeripheralIds, Language, IsTablet, for example
            /// {"PeripheralIds":["a"],"Language":"en","IsTablet":false}. UserId is left out, which
            /// matches its Always ignore condition.
            /// </summary>
            private void PeripheralStatisticRequestSerializeHandler(Utf8JsonWriter writer, PeripheralStatisticRequest? value)
            {
                // A null request becomes the JSON literal null rather than an empty object, and
                // nothing else is written.
                if (value == null)
                {
                    writer.WriteNullValue();
                    return;
                }

                writer.WriteStartObject();

                // The property name has to be written on its own here, because
                // StringArraySerializeHandler writes only the value: the array, or null.
                writer.WritePropertyName(PropName_PeripheralIds);
                StringArraySerializeHandler(writer, value.PeripheralIds);

                writer.WriteString(PropName_Language, value.Language);
                writer.WriteBoolean(PropName_IsTablet, value.IsTablet);

                writer.WriteEndObject();
            }
            /// <summary>
            /// The first read asks Options for the type info and stores it in
            /// _PeripheralStatisticResponse, so later reads return the cached instance. The cast
            /// assumes Options returns the typed JsonTypeInfo&lt;PeripheralStatisticResponse&gt;
            /// for this type. If two threads race on the first read, each may do the lookup, and
            /// the last assignment wins.
            /// </summary>
            public JsonTypeInfo<PeripheralStatisticResponse> PeripheralStatisticResponse
            {
                get => _PeripheralStatisticResponse ??= (JsonTypeInfo<PeripheralStatisticResponse>)Options.GetTypeInfo(typeof(PeripheralStatisticResponse));
            }

            /// <summary>
            /// If the options hold a runtime custom converter for the type, the try-call returns
            /// type info built around it and this method uses that. Otherwise it builds object
            /// metadata here. Either way, the result is tagged with this context as its originating
            /// resolver.
            /// </summary>
            private JsonTypeInfo<PeripheralStatisticResponse> Create_PeripheralStatisticResponse(JsonSerializerOptions options)
            {
                if (!TryGetTypeInfoForRuntimeCustomConverter<PeripheralStatisticResponse>(options, out JsonTypeInfo<PeripheralStatisticResponse> jsonTypeInfo))
                {
                    // The object is created with the public parameterless constructor, and
                    // properties are then filled in one by one through their setters. No
                    // constructor parameters are bound, because
                    // ObjectWithParameterizedConstructorCreator and the parameter initializer are
                    // null.
                    JsonObjectInfoValues<PeripheralStatisticResponse> objectInfo = new JsonObjectInfoValues<PeripheralStatisticResponse>
                    {
                        ObjectCreator = static () => new PeripheralStatisticResponse(),
                        ObjectWithParameterizedConstructorCreator = null,
                        PropertyMetadataInitializer = _ => PeripheralStatisticResponsePropInit(options),
                        ConstructorParameterMetadataInitializer = null,
                        ConstructorAttributeProviderFactory = static () => typeof(PeripheralStatisticResponse).GetConstructor(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, Array.Empty<Type>(), null),
                        SerializeHandler = PeripheralStatisticResponseSerializeHandler
                    };
                    jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<PeripheralStatisticResponse>(options, objectInfo);
                    // A null number handling means no per-type override, so the number-handling
                    // setting on the options applies.
                    jsonTypeInfo.NumberHandling = null;
                }
                // This is set in both branches, including when a custom converter supplied the
                // type info, so the info always reports this context as its source.
                jsonTypeInfo.OriginatingResolver = this;
                return jsonTypeInfo;
            }
            
            /// <summary>
            /// Describes Modified at index 0 and Sections at index 1. The array length of 2 must
            /// match the number of entries assigned.
            /// </summary>
            private static JsonPropertyInfo[] PeripheralStatisticResponsePropInit(JsonSerializerOptions options)
            {
                JsonPropertyInfo[] properties = new JsonPropertyInfo[2];

                var info0 = new JsonPropertyInfoValues<DateTime>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(PeripheralStatisticResponse),
                    Converter = null,
                    Getter = static obj => ((PeripheralStatisticResponse)obj).Modified,
                    Setter = static (obj, value) => ((PeripheralStatisticResponse)obj).Modified = value,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "Modified",
                    JsonPropertyName = null,
                    AttributeProviderFactory = static () => typeof(PeripheralStatisticResponse).GetProperty("Modified", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(DateTime), Array.Empty<Type>(), null),
                };
                properties[0] = JsonMetadataServices.CreatePropertyInfo<DateTime>(options, info0);
                // The declared type List<StatisticSection> is the type the serializer resolves for
                // this property when it reads the Sections collection.
                var info1 = new JsonPropertyInfoValues<List<StatisticSection>>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(PeripheralStatisticResponse),
                    Converter = null,
                    Getter = static obj => ((PeripheralStatisticResponse)obj).Sections,
                    Setter = static (obj, value) => ((PeripheralStatisticResponse)obj).Sections = value!,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "Sections",
                    JsonPropertyName = null,
                    AttributeProviderFactory = static () => typeof(PeripheralStatisticResponse).GetProperty("Sections", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(List<StatisticSection>), Array.Empty<Type>(), null),
                };
                properties[1] = JsonMetadataServices.CreatePropertyInfo<List<StatisticSection>>(options, info1);

                return properties;
            }

            /// <summary>
            /// Writes a response as an object with Modified first and Sections second. A null
            /// response becomes JSON null.
            /// </summary>
            private void PeripheralStatisticResponseSerializeHandler(Utf8JsonWriter writer, PeripheralStatisticResponse? value)
            {
                if (value == null)
                {
                    writer.WriteNullValue();
                    return;
                }

                writer.WriteStartObject();
                // The DateTime overload of WriteString writes the value as an ISO 8601 string, not
                // as a number of ticks.
                writer.WriteString(PropName_Modified, value.Modified);

                writer.WritePropertyName(PropName_Sections);
                // The list handler writes the Sections array itself, or null if the list is null,
                // after the property name written just above.
                ListStatisticSectionSerializeHandler(writer, value.Sections);

                writer.WriteEndObject();
            }
            /// <summary>
            /// The same lazy cache pattern as the response accessor, stored in
            /// _StaticStatisticSection.
            /// </summary>
            public JsonTypeInfo<StaticStatisticSection> StaticStatisticSection
            {
                get => _StaticStatisticSection ??= (JsonTypeInfo<StaticStatisticSection>)Options.GetTypeInfo(typeof(StaticStatisticSection));
            }

            /// <summary>
            /// Follows the same sequence as Create_PeripheralStatisticResponse: it checks for a
            /// runtime custom converter first, and otherwise builds object metadata from the
            /// parameterless constructor and StaticStatisticSectionPropInit.
            /// </summary>
            private JsonTypeInfo<StaticStatisticSection> Create_StaticStatisticSection(JsonSerializerOptions options)
            {
                if (!TryGetTypeInfoForRuntimeCustomConverter<StaticStatisticSection>(options, out JsonTypeInfo<StaticStatisticSection> jsonTypeInfo))
                {
                    JsonObjectInfoValues<StaticStatisticSection> objectInfo = new JsonObjectInfoValues<StaticStatisticSection>
                    {
                        ObjectCreator = static () => new StaticStatisticSection(),
                        ObjectWithParameterizedConstructorCreator = null,
                        PropertyMetadataInitializer = _ => StaticStatisticSectionPropInit(options),
                        ConstructorParameterMetadataInitializer = null,
                        ConstructorAttributeProviderFactory = static () => typeof(StaticStatisticSection).GetConstructor(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, Array.Empty<Type>(), null),
                        SerializeHandler = StaticStatisticSectionSerializeHandler
                    };
                    jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<StaticStatisticSection>(options, objectInfo);
                    jsonTypeInfo.NumberHandling = null;
                }
                jsonTypeInfo.OriginatingResolver = this;
                return jsonTypeInfo;
            }
            /// <summary>
            /// Lists ContentView, which is declared on StaticStatisticSection, followed by Name,
            /// which is declared on StatisticSection. JSON for this type therefore carries both its
            /// own property and the Name it shares with StatisticSection.
            /// </summary>
            private static JsonPropertyInfo[] StaticStatisticSectionPropInit(JsonSerializerOptions options)
            {
                JsonPropertyInfo[] properties = new JsonPropertyInfo[2];

                var info0 = new JsonPropertyInfoValues<string>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(StaticStatisticSection),
                    Converter = null,
                    Getter = static obj => ((StaticStatisticSection)obj).ContentView,
                    Setter = static (obj, value) => ((StaticStatisticSection)obj).ContentView = value!,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "ContentView",
                    JsonPropertyName = null,
                    AttributeProviderFactory = static () => typeof(StaticStatisticSection).GetProperty("ContentView", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(string), Array.Empty<Type>(), null),
                };
                properties[0] = JsonMetadataServices.CreatePropertyInfo<string>(options, info0);
                // Name is read and written through a cast to StatisticSection, its declaring type.
                // A StaticStatisticSection instance must therefore be assignable to
                // StatisticSection, or these accessors throw InvalidCastException.
                var info1 = new JsonPropertyInfoValues<string>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(StatisticSection),
                    Converter = null,
                    Getter = static obj => ((StatisticSection)obj).Name,
                    Setter = static (obj, value) => ((StatisticSection)obj).Name = value!,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "Name",
                    JsonPropertyName = null,
                    AttributeProviderFactory = static () => typeof(StatisticSection).GetProperty("Name", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, typeof(string), Array.Empty<Type>(), null),
                };
                properties[1] = JsonMetadataServices.CreatePropertyInfo<string>(options, info1);

                return properties;
            }

            /// <summary>
            /// Writes ContentView before Name, in the same order as the property metadata, for
            /// example {"ContentView":"v","Name":"n"}. A null section becomes JSON null.
            /// </summary>
            private void StaticStatisticSectionSerializeHandler(Utf8JsonWriter writer, StaticStatisticSection? value)
            {
                if (value == null)
                {
                    writer.WriteNullValue();
                    return;
                }

                writer.WriteStartObject();
                writer.WriteString(PropName_ContentView, value.ContentView);

                writer.WriteString(PropName_Name, value.Name);

                writer.WriteEndObject();
            }
            /// <summary>
            /// The same lazy cache pattern, stored in _StatisticSection, for the element type of
            /// the response's Sections list.
            /// </summary>
            public JsonTypeInfo<StatisticSection> StatisticSection
            {
                get => _StatisticSection ??= (JsonTypeInfo<StatisticSection>)Options.GetTypeInfo(typeof(StatisticSection));
            }

            /// <summary>
            /// Builds StatisticSection metadata from its parameterless constructor and
            /// StatisticSectionPropInit, unless a runtime custom converter supplies the type info.
            /// </summary>
            private JsonTypeInfo<StatisticSection> Create_StatisticSection(JsonSerializerOptions options)
            {
                if (!TryGetTypeInfoForRuntimeCustomConverter<StatisticSection>(options, out JsonTypeInfo<StatisticSection> jsonTypeInfo))
                {
                    JsonObjectInfoValues<StatisticSection> objectInfo = new JsonObjectInfoValues<StatisticSection>
                    {
                        ObjectCreator = static () => new StatisticSection(),
                        ObjectWithParameterizedConstructorCreator = null,
                        PropertyMetadataInitializer = _ => StatisticSectionPropInit(options),
                        ConstructorParameterMetadataInitializer = null,
                        ConstructorAttributeProviderFactory = static () => typeof(StatisticSection).GetConstructor(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, Array.Empty<Type>(), null),
                        SerializeHandler = null
                    };
                    jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<StatisticSection>(options, objectInfo);
                    jsonTypeInfo.NumberHandling = null;
                }
                // Tagging the result with this context happens after either branch, as it does for
                // the other models.
                jsonTypeInfo.OriginatingResolver = this;
                return jsonTypeInfo;
            }
        }
    }
}
