namespace Pill.POS.Sync.Logics.Model.References
{
    using System;

    /// <summary>
    /// Defines the <see cref="ProductFactory" />
    /// </summary>
    public class ProductFactory : BaseEntity
    {
        /// <summary>
        /// Gets or sets the ProductFactoryGuid
        /// </summary>
        public Guid ProductFactoryGuid { get; set; }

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
