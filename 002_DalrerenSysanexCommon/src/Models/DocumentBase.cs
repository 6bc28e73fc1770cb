/*
 * Stored document on BaseModel holding binary content with size, version and MIME type, linked to
 * a peripheral, a client and an authoring user by id and navigation.
 */
using Dalreren.Sysanex.Common.Models.Peripherals;

namespace Dalreren.Sysanex.Common.Models;

public class DocumentBase : BaseModel
{
  public string Name { get; set; }
  public DateTime Modified { get; set; }
  public string Comment { get; set; }
  public string Class { get; set; }
  public string MimeType { get; set; }

  private byte[] content;
  public byte[] Content
  {
    get => content;
    set
    {
      // A null assignment becomes an empty array, so Size is 0 and never stale. Size can also be
      // set on its own, so it matches Content only after Content is assigned.
      content = value ?? Array.Empty<byte>();
      Size = content.Length;
    }
  }

  public int Size { get; set; }


  public int Version { get; set; }

  public string PeripheralId { get; set; }
  public string ClientId { get; set; }
  public string AuthorId { get; set; }

  public virtual Client Client { get; set; }
  public virtual Peripheral Peripheral { get; set; }
  public virtual User Author { get; set; }

}
