/*
 * Records one discount applied to a check line: its type, amount, order number and card
 * identifier.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Pill.POS.Sync.Logics.Model.Documents
{
    public class DocumentCheckLineItemDiscount : BaseEntity
    {
        public Guid DocumentCheckLineItemDiscountGuid { get; set; }

        public int OrderNumber { get; set; }

        [StringLength(10)]
        public string DiscountType { get; set; } = "n/a";

        public decimal Amount { get; set; }

        [StringLength(32)]
        public string DiscountCardId { get; set; }
    }
}
