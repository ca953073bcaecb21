namespace Pill.POS.Sync.Logics.Model.References
{
    using System;

    /// <summary>
    /// Defines the <see cref="ProductCategory" />
    /// </summary>
    public class ProductCategory : BaseEntity
    {
        /// <summary>
        /// Gets or sets the ProductCategoryGuid
        /// </summary>
        public Guid ProductCategoryGuid { get; set; }

        /// <summary>
        /// Gets or sets the ParentCategoryGuid
        /// </summary>
        public Guid? ParentCategoryGuid { get; set; }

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
