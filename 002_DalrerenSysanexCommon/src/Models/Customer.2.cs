/*
 * A customer with postal address fields, a country given both by CountryId and by the Country
 * reference, and the peripherals linked to it.
 */
using System.Collections.Generic;
using Dalreren.Sysanex.Common.Models.Peripherals;

namespace Dalreren.Sysanex.Common.Models;

public class Customer : BaseModel
{
    public string Name { get; set; }
    public string CountryId { get; set; }
    public string Region { get; set; }
    public string PostalCode { get; set; }
    public string City { get; set; }
    public string Address { get; set; }

    public Country Country { get; set; }

    public virtual ICollection<Peripheral> Peripherals { get; set; }
}
