/*
 * Reports an invalid config document query with a fixed message and no inner exception.
 */
namespace Dalreren.Sysanex.Common.Maui.Models.Services.Foundations.ConfigDocuments.Exceptions;

public class InvalidQueryConfigDocumentException : Xeption
{
    public InvalidQueryConfigDocumentException() : base(
        message: "Invalid query config document error occurred")
    { }
}
