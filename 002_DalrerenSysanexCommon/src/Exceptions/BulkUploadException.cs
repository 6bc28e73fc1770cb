/*
 * Exception that keeps the BulkUploadEventArgs it was raised with, exposed read-only beside its
 * message.
 */
using Dalreren.Sysanex.Common.Models;

namespace Dalreren.Sysanex.Common.Exceptions;

public class BulkUploadException(string message, BulkUploadEventArgs buea) : BaseException(message)
{
  public BulkUploadEventArgs BulkUploadEventArgs { get; } = buea;
}
