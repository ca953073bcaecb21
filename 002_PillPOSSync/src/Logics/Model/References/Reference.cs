/*
 * Reference data classes for products, each deriving from BaseEntity and keyed by its own Guid.
 * Four are code-and-name lookups: receipt type, storage temperature, unit and usage type. The
 * others link products to units through barcodes and unit ratios.
 */
namespace Pill.POS.Sync.Logics.Model.References
{
    using System;
    using System.ComponentModel.DataAnnotations;


    public class ProductReceiptType : BaseEntity
    {
        public Guid ProductReceiptTypeGuid { get; set; }

        public string SapCode { get; set; }

        public string Name { get; set; }
    }


    public class ProductSavingTemperature : BaseEntity
    {
        public Guid ProductSavingTemperatureGuid { get; set; }

        public string SapCode { get; set; }

        public string Name { get; set; }
    }


    public class ProductUnit : BaseEntity
    {
        public Guid ProductUnitGuid { get; set; }

        public string SapCode { get; set; }

        public string Name { get; set; }
    }


    public class ProductUnitAdditionalBarcode : BaseEntity
    {
        /// <summary>
        /// Each row points at one ProductUnitBarcode through ProductUnitBarcodeGuid, so several
        /// extra barcodes can share one main barcode record.
        /// </summary>
        public Guid ProductBarcodeAdditionalInfoGuid { get; set; }

        public Guid ProductUnitBarcodeGuid { get; set; }

        public string AdditionalBarcode { get; set; }
    }


    public class ProductUnitBarcode : BaseEntity
    {
        public Guid ProductUnitBarcodeGuid { get; set; }

        /// <summary>
        /// ProductGuid is nullable here, unlike in ProductUnitInfo, so a barcode record can exist
        /// without a product.
        /// </summary>
        public Guid? ProductGuid { get; set; }

        public Guid ProductUnitGuid { get; set; }

        public string ProductUnitMainBarcode { get; set; }
    }


    public class ProductUnitInfo : BaseEntity
    {
        public Guid ProductUnitInfoGuid { get; set; }

        public Guid ProductGuid { get; set; }

        public Guid ProductUnitGuid { get; set; }

        public string ProductUnitBarcode { get; set; }

        /// <summary>
        /// Numerator over denominator forms the unit ratio; for example, 1 and 10 give 0.1.
        /// </summary>
        public decimal UnitNumerator { get; set; }

        public decimal UnitDenominator { get; set; }

        /// <summary>
        /// OfdUnitCode is nullable, so the code can be absent while OfdUnitName holds a value.
        /// </summary>
        public int? OfdUnitCode { get; set; }

        public string OfdUnitName { get; set; }
    }



    public class ProductUsingType : BaseEntity
    {
        public Guid ProductUsingTypeGuid { get; set; }

        public string SapCode { get; set; }

        public string Name { get; set; }
    }


}
