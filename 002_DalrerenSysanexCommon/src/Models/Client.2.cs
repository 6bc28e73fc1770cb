/*
 * A device record linked to one user through UserId, holding hardware and OS description strings
 * and the time it last synced.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;

namespace Dalreren.Sysanex.Common.Models;

public class Client : BaseModel
{
    public Client() : base()
    {
    }

    public string Type { get; set; }
    public string Name { get; set; }
    public string Manufacturer { get; set; }
    public string Model { get; set; }
    public string Idiom { get; set; }
    public string Platform { get; set; }
    public string OSVersion { get; set; }
    public DateTime SyncedAt { get; set; }

    public string UserId { get; set; }

    public virtual User User { get; set; }
}
