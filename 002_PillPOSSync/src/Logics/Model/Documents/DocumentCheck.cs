/*
 * Plain data record for one check document: its identity, shop, cash and shift keys, timing, child
 * lists of line items and payments, and decimal totals, with DataAnnotations validation and one
 * Json.NET serialization setting.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Pill.POS.Sync.Logics.Model.Documents;

namespace Pill.POS.Sync.Logics.Model.Documents
{
    public class DocumentCheck : BaseEntity
    {


        public Guid DocumentCheckGuid { get; set; }
        /// <summary>
        /// A validator run on the object rejects a null or empty code and any code longer than 30
        /// characters.
        /// </summary>
        [StringLength(30, MinimumLength = 1), Required]
        public string ShopSapCode { get; set; }
        public DateTime DocumentDate { get; set; }
        public short CashNumber { get; set; }
        public int ShiftNumber { get; set; }
        public Guid DocumentShiftGuid { get; set; }
        public Int64 DocumentNumber { get; set; }
        public bool IsReturn { get; set; }
        public DateTime BeginTime { get; set; }
        /// <summary>
        /// Json.NET leaves the EndTime key out of the JSON when the value is null, and a payload
        /// without the key leaves it null on reading.
        /// </summary>
        [JsonProperty("EndTime", NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? EndTime { get; set; }

        /// <summary>
        /// Only a length limit applies here, so a null cashier name still passes validation.
        /// </summary>
        [StringLength(30)]
        public string CashierName { get; set; }
        public List<DocumentCheckLineItem> DocumentCheckLineItemList { get; set; }
        public List<DocumentCheckPayment> DocumentCheckPaymentList { get; set; }
        public int ItemsCount { get; set; }
        public decimal AmountSales { get; set; }
        public decimal DiscountSales { get; set; }
        public decimal TotalSales { get; set; }
        public decimal TotalCost { get; set; }
        public Guid? DocumentCheckInsurancePolicyGuid { get; set; }

    }

  
}
