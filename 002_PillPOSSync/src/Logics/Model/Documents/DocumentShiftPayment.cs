/*
 * One payment row of a shift, holding its amount, an Int32 type code and a check count; rows are
 * collected in DocumentShift.DocumentShiftPaymentList.
 */
using System;

namespace Pill.POS.Sync.Logics.Model.Documents
{
    public class DocumentShiftPayment : BaseEntity
    {
        public Guid DocumentShiftPaymentGuid { get; set; }

        public Guid DocumentShiftGuid { get; set; }

        public Int32 OrderNumber { get; set; }

        public Int32 PaymentType { get; set; }

        public Decimal Amount { get; set; }

        public Int32 DocumentCheckCount { get; set; }
    }
}
