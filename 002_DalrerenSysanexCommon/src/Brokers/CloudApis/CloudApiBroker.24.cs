/*
 * Provides JSON metadata and writers for a legacy user, its role links, an HTTP validation problem
 * and a tag, as part of a nested serializer context inside the cloud API broker. Each type has a
 * lazily cached public accessor that asks the context's Options for its metadata. Options in turn
 * calls a Create_ method, which uses a converter registered at runtime if one exists and otherwise
 * builds object metadata from a parameterless constructor, per-property getters and setters, and a
 * serialize handler. The serialize handlers write objects straight to a Utf8JsonWriter in a fixed
 * property order, passing nested values to other handlers in the same context.
 */
using System;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using Dalreren.Sysanex.Common.Models;
using Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications;
using Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis;

namespace Dalreren.Sysanex.Common.Brokers.CloudApis
{
    internal partial class CloudApiBroker : ICloudApiBroker
    {
        internal sealed partial class ApiJsonContext : JsonSerializerContext
        {
            /// <summary>
            /// Writes a whole LegacyUser as one JSON object without looking up per-property
            /// metadata. Properties come out in exactly the order of the calls below, so moving a
            /// line changes the output order. Nested objects and collections go to the matching
            /// handler for their type, and each of those handlers writes its own null or its own
            /// object.
            /// </summary>
            private void LegacyUserSerializeHandler(Utf8JsonWriter writer, global::Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications.LegacyUser? value)
            {
                // A null user becomes a bare JSON null instead of an empty object, so a missing
                // user can be told apart from one whose fields are all empty.
                if (value == null)
                {
                    writer.WriteNullValue();

                    // Returning here keeps WriteStartObject from running, so the writer never
                    // opens an object that this call would then have to close.
                    return;
                }
                // From here on, every value inside the object must follow a property name. Scalar
                // properties use the name-and-value overloads, and nested values use
                // WritePropertyName followed by a handler call.
                writer.WriteStartObject();
                // The name must be written before the handler call. Inside an object, a validating
                // writer rejects a value that has no name before it.
                writer.WritePropertyName(PropName_UserRoles);
                ICollectionLegacyUserRoleSerializeHandler(writer, value.UserRoles);
                // When a string property is null, this overload of WriteString writes a JSON null
                // for it, so the property is kept in the output rather than left out.
                writer.WriteString(PropName_First, value.First);
                writer.WriteString(PropName_Last, value.Last);
                writer.WriteString(PropName_Email, value.Email);
                writer.WriteString(PropName_CustomerId, value.CustomerId);
                writer.WriteString(PropName_CountryId, value.CountryId);
                writer.WritePropertyName(PropName_Roles);
                // Roles and Permissions share the string-array handler. Each is written under its
                // own name, and the two names must stay in this pairing.
                StringArraySerializeHandler(writer, value.Roles);
                writer.WritePropertyName(PropName_Permissions);
                StringArraySerializeHandler(writer, value.Permissions);
                writer.WritePropertyName(PropName_Customer);
                // Customer and Country are single nested objects. If either is null, its handler
                // writes null in place of the value.
                CustomerSerializeHandler(writer, value.Customer);
                writer.WritePropertyName(PropName_Country);
                CountrySerializeHandler(writer, value.Country);
                writer.WritePropertyName(PropName_UserEvents);
                // The four collections (events, documents, firmwares, clients) each have their own
                // handler, because the element types differ.
                ICollectionEventSerializeHandler(writer, value.UserEvents);
                writer.WritePropertyName(PropName_UserDocuments);
                ICollectionDocumentSerializeHandler(writer, value.UserDocuments);
                writer.WritePropertyName(PropName_UserFirmwares);
                ICollectionFirmwareSerializeHandler(writer, value.UserFirmwares);
                writer.WritePropertyName(PropName_UserClients);
                ICollectionClientSerializeHandler(writer, value.UserClients);
                writer.WriteString(PropName_FullName, value.FullName);
                // Id, Created and At are written through WriteString, so whatever values they hold
                // come out as JSON strings.
                writer.WriteString(PropName_Id, value.Id);
                writer.WriteString(PropName_Created, value.Created);
                // The lowercase PropName_at field is paired with the At property. The name that
                // appears in the JSON is the one held in that field.
                writer.WriteString(PropName_at, value.At);
                // BaseFlags is written as a JSON number, not as a string or as text names.
                writer.WriteNumber(PropName_BaseFlags, value.BaseFlags);
                writer.WriteBoolean(PropName_HasBeenPushed, value.HasBeenPushed);
                // MetadataJson is written as an escaped JSON string under the PropName__props
                // name, not as raw nested JSON, so readers have to parse it a second time.
                writer.WriteString(PropName__props, value.MetadataJson);
                // Closes the object that WriteStartObject opened. Each return path leaves the
                // writer in balance.
                writer.WriteEndObject();
            }

            /// <summary>
            /// On first access this resolves the metadata through Options and stores the result in
            /// _LegacyUserRole. Later reads return the stored instance without resolving again. The
            /// cast works because the resolver hands back metadata of the exact requested type.
            /// </summary>
            public JsonTypeInfo<global::Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications.LegacyUserRole> LegacyUserRole => _LegacyUserRole ?? (_LegacyUserRole = (JsonTypeInfo<global::Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications.LegacyUserRole>)Options.GetTypeInfo(typeof(global::Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications.LegacyUserRole)));

            /// <summary>
            /// Builds the metadata for LegacyUserRole. If the options carry a runtime custom
            /// converter for the type, that converter's metadata is used and the descriptor below
            /// is skipped.
            /// </summary>
            private JsonTypeInfo<global::Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications.LegacyUserRole> Create_LegacyUserRole(JsonSerializerOptions options)
            {
                if (!TryGetTypeInfoForRuntimeCustomConverter<global::Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications.LegacyUserRole>(options, out JsonTypeInfo<global::Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications.LegacyUserRole>? jsonTypeInfo))
                {
                    JsonObjectInfoValues<global::Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications.LegacyUserRole> objectInfo = new JsonObjectInfoValues<global::Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications.LegacyUserRole>
                    {
                        // Deserialization calls this creator to make an empty instance and then
                        // sets its properties. With no parameterized creator given, the type must
                        // keep a parameterless constructor.
                        ObjectCreator = () => new global::Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications.LegacyUserRole(),
                        ObjectWithParameterizedConstructorCreator = null,
                        PropertyMetadataInitializer = _ => LegacyUserRolePropInit(options),
                        ConstructorParameterMetadataInitializer = null,
                        ConstructorAttributeProviderFactory = () => typeof(global::Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications.LegacyUserRole).GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, binder: null, Array.Empty<Type>(), null),
                        SerializeHandler = LegacyUserRoleSerializeHandler
                    };

                    // The property list is supplied through PropertyMetadataInitializer.
                    // LegacyUserRolePropInit runs only when the library asks for the properties,
                    // not here.
                    jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<global::Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications.LegacyUserRole>(options, objectInfo);
                    // A null NumberHandling leaves number handling to whatever the options define.
                    jsonTypeInfo.NumberHandling = null;
                }

                // Both branches set this, so the metadata is linked to this context whether it
                // came from a custom converter or from the descriptor.
                jsonTypeInfo.OriginatingResolver = this;
                return jsonTypeInfo;
            }

            /// <summary>
            /// Returns one entry per serialized property. The array size of 2 must match the number
            /// of entries filled in below.
            /// </summary>
            private static JsonPropertyInfo[] LegacyUserRolePropInit(JsonSerializerOptions options)
            {
                JsonPropertyInfo[] properties = new JsonPropertyInfo[2];

                // Converter is null, so the string converter is taken from the options.
                // JsonPropertyName is null, so the JSON name comes from PropertyName and can still
                // be changed by the options' naming policy.
                var info0 = new JsonPropertyInfoValues<string>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(global::Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications.LegacyUserRole),
                    Converter = null,
                    Getter = static (obj) => ((global::Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications.LegacyUserRole)obj).UserId,
                    Setter = static (obj, value) => ((global::Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications.LegacyUserRole)obj).UserId = value!,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "UserId",
                    JsonPropertyName = null,
                    AttributeProviderFactory = static () => typeof(global::Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications.LegacyUserRole).GetProperty("UserId", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(string), Array.Empty<Type>(), null),
                };
                // The setter uses the null-forgiving operator, so a JSON null read for UserId is
                // stored as null on the object.
                properties[0] = JsonMetadataServices.CreatePropertyInfo<string>(options, info0);

                var info1 = new JsonPropertyInfoValues<string>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(global::Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications.LegacyUserRole),
                    Converter = null,
                    Getter = static (obj) => ((global::Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications.LegacyUserRole)obj).RoleId,
                    Setter = static (obj, value) => ((global::Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications.LegacyUserRole)obj).RoleId = value!,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "RoleId",
                    JsonPropertyName = null,
                    AttributeProviderFactory = static () => typeof(global::Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications.LegacyUserRole).GetProperty("RoleId", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(string), Array.Empty<Type>(), null),
                };
                // RoleId follows the same pattern as UserId and fills the second and last slot,
                // index 1.
                properties[1] = JsonMetadataServices.CreatePropertyInfo<string>(options, info1);

                return properties;
            }

            /// <summary>
            /// Writes a LegacyUserRole as an object with UserId and RoleId, in that order, or as
            /// JSON null when the value is null. The LegacyUser handler reaches it through the
            /// collection handler for user roles.
            /// </summary>
            private void LegacyUserRoleSerializeHandler(Utf8JsonWriter writer, global::Dalreren.Sysanex.Common.Models.Services.Foundations.Authentications.LegacyUserRole? value)
            {
                if (value == null)
                {
                    writer.WriteNullValue();

                    return;
                }
                writer.WriteStartObject();
                writer.WriteString(PropName_UserId, value.UserId);
                writer.WriteString(PropName_RoleId, value.RoleId);
                writer.WriteEndObject();
            }

            /// <summary>
            /// Caches the HttpValidationProblem metadata the same way as the LegacyUserRole
            /// accessor: it resolves once through Options and then reuses the stored result.
            /// </summary>
            public JsonTypeInfo<HttpValidationProblem> HttpValidationProblem => _HttpValidationProblem ?? (_HttpValidationProblem = (JsonTypeInfo<HttpValidationProblem>)Options.GetTypeInfo(typeof(HttpValidationProblem)));

            /// <summary>
            /// Follows the same steps as Create_LegacyUserRole: a runtime custom converter takes
            /// priority, and otherwise the descriptor is built from the parameterless constructor,
            /// the three-property initializer and the serialize handler.
            /// </summary>
            private JsonTypeInfo<HttpValidationProblem> Create_HttpValidationProblem(JsonSerializerOptions options)
            {
                if (!TryGetTypeInfoForRuntimeCustomConverter<HttpValidationProblem>(options, out JsonTypeInfo<HttpValidationProblem>? jsonTypeInfo))
                {
                    JsonObjectInfoValues<HttpValidationProblem> objectInfo = new JsonObjectInfoValues<HttpValidationProblem>
                    {
                        ObjectCreator = () => new HttpValidationProblem(),
                        ObjectWithParameterizedConstructorCreator = null,
                        PropertyMetadataInitializer = _ => HttpValidationProblemPropInit(options),
                        ConstructorParameterMetadataInitializer = null,
                        ConstructorAttributeProviderFactory = () => typeof(global::Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis.HttpValidationProblem).GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, binder: null, Array.Empty<Type>(), null),
                        SerializeHandler = HttpValidationProblemSerializeHandler
                    };

                    jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<HttpValidationProblem>(options, objectInfo);
                    jsonTypeInfo.NumberHandling = null;
                }

                jsonTypeInfo.OriginatingResolver = this;
                return jsonTypeInfo;
            }

            /// <summary>
            /// Describes Title, Type and Errors at indexes 0 to 2. The array size of 3 must grow if
            /// another property is added.
            /// </summary>
            private static JsonPropertyInfo[] HttpValidationProblemPropInit(JsonSerializerOptions options)
            {
                JsonPropertyInfo[] properties = new JsonPropertyInfo[3];

                var info0 = new JsonPropertyInfoValues<string>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(HttpValidationProblem),
                    Converter = null,
                    Getter = static (obj) => ((HttpValidationProblem)obj).Title,
                    Setter = static (obj, value) => ((HttpValidationProblem)obj).Title = value!,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "Title",
                    JsonPropertyName = null,
                    AttributeProviderFactory = static () => typeof(global::Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis.HttpValidationProblem).GetProperty("Title", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(string), Array.Empty<Type>(), null),
                };
                properties[0] = JsonMetadataServices.CreatePropertyInfo<string>(options, info0);

                var info1 = new JsonPropertyInfoValues<string>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(HttpValidationProblem),
                    Converter = null,
                    Getter = static (obj) => ((HttpValidationProblem)obj).Type,
                    Setter = static (obj, value) => ((HttpValidationProblem)obj).Type = value!,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "Type",
                    JsonPropertyName = null,
                    AttributeProviderFactory = static () => typeof(global::Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis.HttpValidationProblem).GetProperty("Type", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(string), Array.Empty<Type>(), null),
                };
                properties[1] = JsonMetadataServices.CreatePropertyInfo<string>(options, info1);

                // Errors maps each key to an array of messages. Its converter is resolved from the
                // options for Dictionary<string, string[]> because Converter is null.
                var info2 = new JsonPropertyInfoValues<global::System.Collections.Generic.Dictionary<string, string[]>>
                {
                    IsProperty = true,
                    IsPublic = true,
                    IsVirtual = false,
                    DeclaringType = typeof(HttpValidationProblem),
                    Converter = null,
                    Getter = static (obj) => ((HttpValidationProblem)obj).Errors,
                    Setter = static (obj, value) => ((HttpValidationProblem)obj).Errors = value!,
                    IgnoreCondition = null,
                    HasJsonInclude = false,
                    IsExtensionData = false,
                    NumberHandling = null,
                    PropertyName = "Errors",
                    JsonPropertyName = null,
                    AttributeProviderFactory = static () => typeof(global::Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis.HttpValidationProblem).GetProperty("Errors", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, typeof(global::System.Collections.Generic.Dictionary<string, string[]>), Array.Empty<Type>(), null),
                };
                // The reflection lookup in AttributeProviderFactory matches on the property type
                // as well as the name. If the type of Errors changes, the descriptor has to change
                // with it.
                properties[2] = JsonMetadataServices.CreatePropertyInfo<global::System.Collections.Generic.Dictionary<string, string[]>>(options, info2);

                return properties;
            }

            /// <summary>
            /// Writes Title and Type as strings, then Errors through the dictionary handler, with
            /// the name written before the handler call as the writer requires. A null problem
            /// becomes JSON null.
            /// </summary>
            private void HttpValidationProblemSerializeHandler(Utf8JsonWriter writer, HttpValidationProblem? value)
            {
                if (value == null)
                {
                    writer.WriteNullValue();

                    return;
                }
                writer.WriteStartObject();
                writer.WriteString(PropName_Title, value.Title);
                writer.WriteString(PropName_Type, value.Type);
                writer.WritePropertyName(PropName_Errors);
                DictionaryStringStringArraySerializeHandler(writer, value.Errors);
                writer.WriteEndObject();
            }

            /// <summary>
            /// Caches the Tag metadata on first access through Options, the same way as the other
            /// accessors here.
            /// </summary>
            public JsonTypeInfo<Tag> Tag => _Tag ?? (_Tag = (JsonTypeInfo<Tag>)Options.GetTypeInfo(typeof(Tag)));

            /// <summary>
            /// Builds the Tag metadata from its parameterless constructor, TagPropInit and
            /// TagSerializeHandler, unless a runtime custom converter for Tag is registered in the
            /// options.
            /// </summary>
            private JsonTypeInfo<Tag> Create_Tag(JsonSerializerOptions options)
            {
                if (!TryGetTypeInfoForRuntimeCustomConverter<Tag>(options, out JsonTypeInfo<Tag>? jsonTypeInfo))
                {
                    JsonObjectInfoValues<Tag> objectInfo = new JsonObjectInfoValues<Tag>
                    {
                        ObjectCreator = () => new Tag(),
                        ObjectWithParameterizedConstructorCreator = null,
                        PropertyMetadataInitializer = _ => TagPropInit(options),
                        ConstructorParameterMetadataInitializer = null,
                        ConstructorAttributeProviderFactory = () => typeof(Tag).GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, binder: null, Array.Empty<Type>(), null),
                        SerializeHandler = TagSerializeHandler
                    };

                    jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<Tag>(options, objectInfo);
                    jsonTypeInfo.NumberHandling = null;
                }

                // As in the other Create_ methods, the metadata is linked to this context before
                // it is returned, on both paths.
                jsonTypeInfo.OriginatingResolver = this;
                return jsonTypeInfo;
            }
        }
    }
}
