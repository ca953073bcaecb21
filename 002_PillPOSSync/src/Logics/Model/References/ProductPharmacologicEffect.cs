namespace Pill.POS.Sync.Logics.Model.References
{
    using System;

    /// <summary>
    /// Defines the <see cref="ProductPharmacologicEffect" />
    /// </summary>
    public class ProductPharmacologicEffect : BaseEntity
    {
        /// <summary>
        /// Gets or sets the ProductPharmacologicEffectGuid
        /// </summary>
        public Guid ProductPharmacologicEffectGuid { get; set; }

        /// <summary>
        /// Gets or sets the ParentPharmacologicEffectGuid
        /// </summary>
        public Guid? ParentPharmacologicEffectGuid { get; set; }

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
