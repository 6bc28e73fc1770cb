/*
 * Wraps a cloud API validation Xeption at client level, keeping it as inner.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Maui.Models.Clients.CloudApis.Exceptions;

public class CloudApiClientValidationException(Xeption innerException) 
    : Xeption(message: "Cloud api client validation error occurred", innerException);
