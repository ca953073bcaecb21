/*
 * Holds a write-off document, which removes stock from one POS store for the reason in
 * DocumentWriteOffReasonGuid, with its line items and totals. The attributes on ShopSapCode and
 * CashierName act only when DataAnnotations validation is run.
 */
using Pill.POS.Sync.Logics.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Net.Http;

namespace Pill.POS.Sync.Logics.Model.Documents
{
    public class DocumentWriteOff : BaseEntity
    {
        public Guid DocumentWriteOffGuid { get; set; }

        /// <summary>
        /// Validation fails on null or on a length outside 4 to 30 characters, so a 3-character
        /// code is rejected.
        /// </summary>
        [Required]
        [StringLength(30, MinimumLength = 4)]
        public string ShopSapCode { get; set; }

        public DateTime DocumentDate { get; set; }
        public long DocumentNumber { get; set; }
        public Guid PosStoreFromGuid { get; set; }
        public Guid DocumentWriteOffReasonGuid { get; set; }
        [StringLength(30)]
        public string CashierName { get; set; }
        public DateTime? SignedDate { get; set; }
        public bool? IsSigned { get; set; }

        public List<DocumentWriteOffLineItem> DocumentWriteOffLineItemList { get; set; }
        public int ItemsCount { get; set; }
        public decimal TotalSales { get; set; }
        public decimal TotalCost { get; set; }

        public DocumentWriteOff()
        {
            DocumentClassType = (int)Logics.Enums.DocumentClassType.SanitaryNorm;
        }
    }
}
