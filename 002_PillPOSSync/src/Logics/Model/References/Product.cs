namespace Pill.POS.Sync.Logics.Model.References
{
    using Pill.POS.Sync.Logics.Model.Finance;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Defines the <see cref="Product" />
    /// </summary>
    public class Product : BaseEntity
    {
        /// <summary>
        /// Gets or sets the ProductGuid
        /// </summary>
        public Guid ProductGuid { get; set; }

        /// <summary>
        /// Gets or sets the SapCode
        /// </summary>
        public string SapCode { get; set; }

        /// <summary>
        /// Gets or sets the Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the ProductBarcode
        /// </summary>
        public string ProductBarcode { get; set; }

        /// <summary>
        /// Gets or sets the ProductBaseUnitGuid
        /// </summary>
        public Guid? ProductBaseUnitGuid { get; set; }

        /// <summary>
        /// Gets or sets the ProductFactoryGuid
        /// </summary>
        public Guid? ProductFactoryGuid { get; set; }

        /// <summary>
        /// Gets or sets the CountryGuid
        /// </summary>
        public Guid? CountryGuid { get; set; }

        /// <summary>
        /// Gets or sets the ProductCategoryGuid
        /// </summary>
        public Guid? ProductCategoryGuid { get; set; }

        /// <summary>
        /// Gets or sets the ProductGroupGuid
        /// </summary>
        public Guid? ProductGroupGuid { get; set; }

        /// <summary>
        /// Gets or sets the ProductPharmacologicEffectGuid
        /// </summary>
        public Guid? ProductPharmacologicEffectGuid { get; set; }

        /// <summary>
        /// Gets or sets the ProductInternationalNameGuid
        /// </summary>
        public Guid? ProductInternationalNameGuid { get; set; }

        /// <summary>
        /// Gets or sets the ProductFormGuid
        /// </summary>
        public Guid? ProductFormGuid { get; set; }

        /// <summary>
        /// Gets or sets the ProductUsingTypeGuid
        /// </summary>
        public Guid? ProductUsingTypeGuid { get; set; }

        /// <summary>
        /// Gets or sets the ProductReceiptTypeGuid
        /// </summary>
        public Guid? ProductReceiptTypeGuid { get; set; }

        /// <summary>
        /// Gets or sets the ProductSavingTemperatureGuid
        /// </summary>
        public Guid? ProductSavingTemperatureGuid { get; set; }

        /// <summary>
        /// Gets or sets the ProductBrandGuid
        /// </summary>
        public Guid? ProductBrandGuid { get; set; }

        /// <summary>
        /// Gets or sets the TnvedGuid
        /// </summary>
        public Guid? TnvedGuid { get; set; }

        /// <summary>
        /// Gets or sets the ValidDayCount
        /// </summary>
        public int ValidDayCount { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsVatIncludedOnSales
        /// </summary>
        public bool IsVatIncludedOnSales { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsTop50Product
        /// </summary>
        public bool IsTop50Product { get; set; }

        /// <summary>
        /// Gets or sets the StorageLocation
        /// </summary>
        public string StorageLocation { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether QuickProduct
        /// </summary>
        public bool QuickProduct { get; set; }

        /// <summary>
        /// Gets or sets the ProductClassCodeOFD
        /// </summary>
        public string ProductClassCodeOFD { get; set; }

        /// <summary>
        /// Gets or sets the AdditionalBarcode
        /// </summary>
        public string AdditionalBarcode { get; set; }

        /// <summary>
        /// Gets or sets the ProductPriceSalesList
        /// </summary>
        public IEnumerable<ProductPriceSales> ProductPriceSalesList { get; set; }
    }
}
