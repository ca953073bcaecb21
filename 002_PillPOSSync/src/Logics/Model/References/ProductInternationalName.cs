namespace Pill.POS.Sync.Logics.Model.References
{
    using System;

    /// <summary>
    /// Defines the <see cref="ProductInternationalName" />
    /// </summary>
    public class ProductInternationalName : BaseEntity
    {
        /// <summary>
        /// Gets or sets the ProductInternationalNameGuid
        /// </summary>
        public Guid ProductInternationalNameGuid { get; set; }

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
