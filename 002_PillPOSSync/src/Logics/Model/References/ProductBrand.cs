namespace Pill.POS.Sync.Logics.Model.References
{
    using System;

    /// <summary>
    /// Defines the <see cref="ProductBrand" />
    /// </summary>
    public class ProductBrand : BaseEntity
    {
        /// <summary>
        /// Gets or sets the ProductBrandGuid
        /// </summary>
        public Guid ProductBrandGuid { get; set; }

        /// <summary>
        /// Gets or sets the SapCode
        /// </summary>
        public string SapCode { get; set; }

        /// <summary>
        /// Gets or sets the Name
        /// </summary>
        public string Name { get; set; }
    }
}
