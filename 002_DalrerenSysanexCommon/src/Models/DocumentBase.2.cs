/*
 * Document record with a name, class, MIME type, byte content and version, tied to a client, a
 * peripheral and an author by id and by navigation property.
 */
using System;
using Dalreren.Sysanex.Common.Models.Peripherals;

namespace Dalreren.Sysanex.Common.Models;

public class DocumentBase : BaseModel
{
    public string Name { get; set; }
    public DateTime Modified { get; set; }
    public string Comment { get; set; }

    public string Class { get; set; }

    public string MimeType { get; set; }

    private byte[] content = Array.Empty<byte>();

    public byte[] Content
    {
        get => content;
        // Null becomes an empty array and Size follows the new length, so setting 10 bytes sets
        // Size to 10.
        set
        {
            content = value ?? Array.Empty<byte>();
            Size    = content.Length;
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
