/*
 * Event record on BaseModel that ties a numeric event type to a user, a peripheral, a client and
 * an app id. GetEventTypeName turns the numeric type into a name.
 */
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

  public EventType EventType { get; set; }
  public User User { get; set; }
  public Peripheral Peripheral { get; set; }
  public virtual Client Client { get; set; }

  public static string GetEventTypeName(long eti)
  {
    // Ids below 10000 are read as ClientEventType and all others as WebEventType. For example,
    // 9999 is a client id and 10000 a web id. A number with no matching member prints as its
    // digits.
    if (eti < 10000)
    {
      return ((ClientEventType)eti).ToString();
    }
    else
    {
      return ((WebEventType)eti).ToString();
    }
  }
}
