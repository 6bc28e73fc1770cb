/*
 * Plain data holder of five string properties: a product's name, identifier, main image URL,
 * instructions URL and warranty URL.
 */
using Microsoft.EntityFrameworkCore;

namespace Dalreren.Sysanex.Common.Models.ProductInformations;

public class ProductInfo
{
    public string ProductName { get; set; }
    public string ProductId { get; set; }
    public string MainImageUrl { get; set; }
    public string InstructionsForUseUrl { get; set; }
    public string TermsOfWarrantyUrl { get; set; }
}
