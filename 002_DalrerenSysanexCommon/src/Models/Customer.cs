/*
 * Customer record on BaseModel with postal address fields, a country linked by CountryId and the
 * Country property, and a collection of peripherals.
 */
using System.Collections.Generic;
using Dalreren.Sysanex.Common.Models.Peripherals;
namespace Dalreren.Sysanex.Common.Models;

public class Customer : BaseModel
{

  public Customer()
  {

  }

  public string Name { get; set; }
  public string CountryId { get; set; }
  public string Region { get; set; }
  public string PostalCode { get; set; }
  public string City { get; set; }
  public string Address { get; set; }

  public Country Country { get; set; }
  public virtual ICollection<Peripheral> Peripherals { get; set; }

}
