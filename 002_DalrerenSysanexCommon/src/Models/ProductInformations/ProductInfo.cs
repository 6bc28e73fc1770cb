/*
 * Carries a product's name and id, along with URL strings for its main image, its instructions and
 * its warranty terms.
 */
namespace Dalreren.Sysanex.Common.Models.ProductInformations
{
    public class ProductInfo
    {
        public string ProductName { get; set; }

        public string ProductId { get; set; }

        public string MainImageUrl { get; set; }

        public string InstructionsForUseUrl { get; set; }

        public string TermsOfWarrantyUrl { get; set; }
    }
}
