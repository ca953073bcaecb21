/*
 * Service-type names for the product data, each the same text as its constant name.
 */
namespace Pill.POS.Sync.Logics.Model.Enums
{
    public static class ServiceType
    {
        public const string Product = "Product";
        public const string ProductReceiptType = "ProductReceiptType";
        public const string ProductPharmachologicEffect = "ProductPharmachologicEffect";
    }
}
