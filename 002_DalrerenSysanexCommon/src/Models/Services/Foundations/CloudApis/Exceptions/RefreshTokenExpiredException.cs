/*
 * Signals under one fixed message either an expired refresh token or a failed security stamp
 * check.
 */
using Xeptions;

namespace Dalreren.Sysanex.Common.Models.Services.Foundations.CloudApis.Exceptions;

public class RefreshTokenExpiredException : Xeption
{
    public RefreshTokenExpiredException() : base("Refresh token expired or security stamp validation failed")
    {
    }

}
