/*
 * Data holder for one product in a buy-side product group, linked to its group by Guid; attributes
 * require all three identifier strings and cap them at 60, 14 and 3 characters.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Pill.POS.Sync.Logics.Model.POS
{
    public class RetailIncentiveOfferBuyProductGroupProduct
    {
        public Guid RetailIncentiveOfferBuyProductGroupProductGuid { get; set; }
        public Guid RetailIncentiveOfferBuyProductGroupGuid { get; set; }
        [Required]
        [StringLength(60)]
        public string InternalID { get; set; }
        [Required]
        [StringLength(14)]
        public string StandardID { get; set; }
        [Required]
        [StringLength(3)]
        public string UnitCode { get; set; }
    }
}
