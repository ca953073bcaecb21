/*
 * Describes an inbound delivery document: its numbers and date, the consignor and consignee SAP
 * codes, an optional store, receipt type, contract and signing details, and its line items with an
 * item count and sales total.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Pill.POS.Sync.Logics.Model.Documents
{
    public class DocumentInboundDelivery : BaseEntity
    {
        public Guid DocumentInboundDeliveryGuid { get; set; }
        public int DocumentInnerNumber { get; set; }
        public string DocumentNumber { get; set; }
        public string DocumentInboundDeliveryOrderNumber { get; set; }
        public DateTime DocumentDate { get; set; }
        public string ConsignorSapCode { get; set; }
        public string ConsigneeSapCode { get; set; }
        /// <summary>
        /// The store key, contract date, signing date and signed flag are nullable, so a delivery
        /// can lack them.
        /// </summary>
        public Guid? PosStoreGuid { get; set; }
        public string ReceiptType { get; set; }
        public string ContractNumber { get; set; }
        public DateTime? ContractDate { get; set; }
        public DateTime? SignedDate { get; set; }
        public bool? IsSigned { get; set; }

        public int ItemsCount { get; set; }
        public decimal TotalSales { get; set; }
        /// <summary>
        /// Required only rejects a null list, so an empty list of line items still passes
        /// validation.
        /// </summary>
        [Required]
        public List<DocumentInboundDeliveryLineItem> DocumentInboundDeliveryLineItemList { get; set; }
    }
}
