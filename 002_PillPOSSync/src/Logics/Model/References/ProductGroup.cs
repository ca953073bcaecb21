namespace Pill.POS.Sync.Logics.Model.References
{
    using System;

    /// <summary>
    /// Defines the <see cref="ProductGroup" />
    /// </summary>
    public class ProductGroup : BaseEntity
    {
        /// <summary>
        /// Gets or sets the ProductGroupGuid
        /// </summary>
        public Guid ProductGroupGuid { get; set; }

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
