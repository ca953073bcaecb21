/*
 * Flat data record for one shift: terminal identifier, shift number and count, nullable open and
 * close times, a receipt sequence range, sale and refund totals split into VAT, card, cash and
 * count, and an applet version number.
 */
using System;
using System.Net.Http.Headers;

namespace Pill.POS.Sync.Logics.Model.Documents
{
    public class DocumentShiftOFD : BaseEntity
    {
        public Guid DocumentShiftOFDGuid { get; set; }
        public string TerminalID { get; set; }
        public int Number { get; set; }
        public int Count { get; set; }
        /// <summary>
        /// Both times are nullable, so a record can hold a missing open or close time without a
        /// placeholder date.
        /// </summary>
        public DateTime? OpenTimeDateTime { get; set; }
        public DateTime? CloseTimeDateTime { get; set; }
        public int FirstReceiptSeq { get; set; }
        public int LastReceiptSeq { get; set; }
        public decimal TotalRefundVAT { get; set; }
        public decimal TotalRefundCard { get; set; }
        public decimal TotalRefundCash { get; set; }
        public decimal TotalRefundCount { get; set; }
        public decimal TotalSaleVAT { get; set; }
        public decimal TotalSaleCard { get; set; }
        public decimal TotalSaleCash { get; set; }
        public decimal TotalSaleCount { get; set; }
        public int AppletVersion { get; set; }
    }
}
