/*
 * Reports an invalid config document with one fixed message, either alone or wrapping any
 * Exception passed to the second constructor.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.ConfigDocuments.Exceptions;

public class InvalidConfigDocumentException : Xeption
{
    public InvalidConfigDocumentException() : base(
        message: "Invalid config document error occurred")
    { }

    public InvalidConfigDocumentException(Exception innerException)
        : base(message: "Invalid config document error occurred", innerException)
    { }
}
