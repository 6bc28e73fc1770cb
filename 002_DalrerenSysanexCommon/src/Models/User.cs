/*
 * User account with names, email, customer and country links, role and permission names, and
 * collections of the events, documents, firmwares and clients linked to it.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Dalreren.Sysanex.Common.Models;

public class User : BaseModel
{
    public string First { get; set; }
    public string Last { get; set; }
    /// <summary>
    /// Trim removes the joining space when either part is missing, so First set to X with Last null
    /// gives X.
    /// </summary>
    public string FullName => (First + " " + Last).Trim();

    /// <summary>
    /// Kept out of JSON output.
    /// </summary>
    [JsonIgnore] public string PasswordHash { get; set; }

    public string Email { get; set; }

    public string CustomerId { get; set; }

    public string CountryId { get; set; }
    public Customer Customer { get; set; }
    public Country Country { get; set; }

    /// <summary>
    /// Roles and Permissions start as empty arrays rather than null.
    /// </summary>
    public string[] Roles { get; set; } = new string[] { };

    public string[] Permissions { get; set; } = new string[] { };

    public virtual ICollection<Event> UserEvents { get; set; } = new List<Event>();
    public virtual ICollection<Document> UserDocuments { get; set; } = new List<Document>();
    public virtual ICollection<Firmware> UserFirmwares { get; set; } = new List<Firmware>();
    public virtual ICollection<Client> UserClients { get; set; } = new List<Client>();
}
