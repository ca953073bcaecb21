/*
 * Describes a cash-register shift as a plain record with inherited BaseEntity fields. Its payments
 * are carried in DocumentShiftPaymentList, and each entry has its own DocumentShiftGuid property.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Pill.POS.Sync.Logics.Model.Documents
{
    public class DocumentShift : BaseEntity
    {
        public Guid DocumentShiftGuid { get; set; }

        /// <summary>
        /// Validation accepts only 4 to 30 characters, so a three-character code fails.
        /// </summary>
        [StringLength(30, MinimumLength = 4)]
        public string ShopSapCode { get; set; }

        public Guid BusinessPartnerGuid { get; set; }

        /// <summary>
        /// SignedDate and EndTime are nullable, so a shift can be stored while both are unset.
        /// </summary>
        public DateTime? SignedDate { get; set; }

        public Int16 CashNumber { get; set; }

        public Int32 DocumentNumber { get; set; }

        public DateTime BeginTime { get; set; }

        public DateTime? EndTime { get; set; }

        [StringLength(30)]
        public string CashierName { get; set; }

        public Decimal BeginAmountInCash { get; set; }

        public Decimal EndAmountInCash { get; set; }

        public List<DocumentShiftPayment> DocumentShiftPaymentList { get; set; }
    }
}
