namespace Pill.POS.Sync.Logics.Model.References
{
    using System;

    /// <summary>
    /// Defines the <see cref="ProductForm" />
    /// </summary>
    public class ProductForm : BaseEntity
    {
        /// <summary>
        /// Gets or sets the ProductFormGuid
        /// </summary>
        public Guid ProductFormGuid { get; set; }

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
