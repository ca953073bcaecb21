/*
 * Holds the header of an inbound delivery order as plain settable properties, with its line items
 * in a list and no logic of its own.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace Pill.POS.Sync.Logics.Model.Documents
{
    public class DocumentInboundDeliveryOrder : BaseEntity
    {
        #region Properties

        public Guid DocumentInboundDeliveryOrderGuid { get; set; }
        public string DocumentNumber { get; set; }
        public DateTime DocumentDate { get; set; }
        public string ConsignorSapCode { get; set; }
        public string ConsigneeSapCode { get; set; }
        public Guid PosStoreGuid { get; set; }
        public string ContractNumber { get; set; }
        public DateTime? ContractDate { get; set; }
        public string DeliveryType { get; set; }
        public string ExtOrderNum { get; set; }
        public DateTime? SignedDate { get; set; }
        /// <summary>
        /// Has three states, so null is distinct from false.
        /// </summary>
        public bool? IsSigned { get; set; }
        /// <summary>
        /// Stored as given and not computed from the line item list.
        /// </summary>
        public int ItemsCount { get; set; }
        public decimal TotalSales { get; set; }
        public bool? IsForReturn { get; set; }
        /// <summary>
        /// Has no initializer, so it stays null until assigned.
        /// </summary>
        public List<DocumentInboundDeliveryOrderLineItem> DocumentInboundDeliveryOrderLineItemList { get; set; }

        #endregion

    }
}
