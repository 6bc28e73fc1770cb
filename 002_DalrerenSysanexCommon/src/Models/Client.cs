/*
 * Device record built on BaseModel, so it carries that class's id, timestamps, flags and JSON
 * metadata, and links to its owning user through UserId and the User navigation.
 */
using Dalreren.Sysanex.Common.Models;

namespace Dalreren.Sysanex.Common.Models;

public class Client : BaseModel
{

  public Client()
  {

  }

  public string Type { get; set; }
  public string Name { get; set; }
  public string Manufacturer { get; set; }
  public string Model { get; set; }
  public string Idiom { get; set; }
  public string Platform { get; set; }
  public string OSVersion { get; set; }
  public string UserId { get; set; }
  public virtual User User { get; set; }

}
