/*
 * Plain data model for a dated exclusion of one product at a shop, inheriting shared fields from
 * BaseEntity.
 */
using System;

namespace Pill.POS.Sync.Logics.Model
{
    public class AssortmentExclusion : BaseEntity
    {
        public System.Guid AssortmentExclusionGuid { get; set; }
        public string ShopSapCode { get; set; }
        public System.DateTime DateBegin { get; set; }
        public System.DateTime DateEnd { get; set; }
        public System.Guid ProductGuid { get; set; }
        public string ItemSapCode { get; set; }
        public string RelatedShopSapCode { get; set; }
        /// <summary>
        /// Nullable, unlike the range dates, so a missing value stays null.
        /// </summary>
        public System.DateTime? SetOperationDateTime { get; set; }
    }
}
