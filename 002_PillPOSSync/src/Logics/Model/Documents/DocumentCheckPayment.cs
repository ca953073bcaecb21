/*
 * Records one payment on a check: its type code, amount and order number, linked to the check by
 * DocumentCheckGuid.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Pill.POS.Sync.Logics.Model.Documents
{
    public class DocumentCheckPayment : BaseEntity
    {
        public Guid DocumentCheckPaymentGuid { get; set; }
        public Guid DocumentCheckGuid { get; set; }
        public int OrderNumber { get; set; }
        public int PaymentType { get; set; }
        public decimal Amount { get; set; }
    }
}
