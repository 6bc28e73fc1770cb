/*
 * Logged event with text, an error code and a numeric type, plus the ids of the user, peripheral,
 * client and app it relates to and the time it was synced.
 */
using System;
using Dalreren.Sysanex.Common.Models.Peripherals;

namespace Dalreren.Sysanex.Common.Models;

public class Event : BaseModel
{
    public string What { get; set; }

    public string ErrCode { get; set; }
    public long EventTypeId { get; set; }

    public string UserId { get; set; }
    public string PeripheralId { get; set; }
    public string ClientId { get; set; }
    public string AppId { get; set; }

    public DateTime SyncedAt { get; set; }

    public EventType EventType { get; set; }

    public User User { get; set; }

    public Peripheral Peripheral { get; set; }

    public virtual Client Client { get; set; }

    /// <summary>
    /// Ids of 10000 and up are named from WebEventType and lower ids from ClientEventType. An id
    /// that matches no member prints as its number.
    /// </summary>
    public static string GetEventTypeName(long eti)
    {
        return eti >= 10000 ? ((WebEventType)eti).ToString() : ((ClientEventType)eti).ToString();
    }
}
