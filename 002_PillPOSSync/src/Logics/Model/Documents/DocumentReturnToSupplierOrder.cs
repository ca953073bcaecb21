/*
 * Holds the header of a return-to-supplier order together with its list of lines, as private
 * fields behind get/set properties with no logic. Counts and totals are stored beside the list
 * rather than computed from it, so code that changes the lines must also update ItemsCount,
 * TotalSales and TotalCost. Validation comes only from the DataAnnotations attributes and applies
 * when a validator is run over the object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Pill.POS.Sync.Logics.Model.Documents
{
    public class DocumentReturnToSupplierOrder : BaseEntity
    {
        private Guid _documentReturnToSupplierOrderGuid;
        private string _shopSapCode;
        private string _supplierSapCode;
        private DateTime _documentDate;
        private long _documentNumber;
        private Guid _posStoreFromGuid;
        private string _cashierName;
        private DateTime? _signedDate;
        private bool _isSigned;
        private List<DocumentReturnToSupplierOrderLineItem> _documentReturnToSupplierOrderLineItemList;
        private int _itemsCount;
        private decimal _totalSales;
        private decimal _totalCost;
        private bool? _isAutoReturn;
        private int _status;
        private string _documentInboundDeliveryOrderNumber;
        private Guid? _documentInboundDeliveryOrderGuid;

        public Guid DocumentReturnToSupplierOrderGuid
        {
            get => _documentReturnToSupplierOrderGuid;
            set => _documentReturnToSupplierOrderGuid = value;
        }

        public string ShopSapCode
        {
            get => _shopSapCode;
            set => _shopSapCode = value;
        }

        /// <summary>
        /// Required rejects null, empty and whitespace-only strings, and StringLength then demands
        /// 4 to 30 characters: "ABC" fails, "ABCD" passes, and a 31-character code fails.
        /// </summary>
        [StringLength(30, MinimumLength = 4), Required]
        public string SupplierSapCode
        {
            get => _supplierSapCode;
            set => _supplierSapCode = value;
        }

        /// <summary>
        /// This is a non-nullable DateTime, so if it is never set it holds DateTime.MinValue rather
        /// than null.
        /// </summary>
        public DateTime DocumentDate
        {
            get => _documentDate;
            set => _documentDate = value;
        }

        public long DocumentNumber
        {
            get => _documentNumber;
            set => _documentNumber = value;
        }

        public Guid PosStoreFromGuid
        {
            get => _posStoreFromGuid;
            set => _posStoreFromGuid = value;
        }

        /// <summary>
        /// Only a maximum is set, so a null or empty cashier name passes, and a 31-character name
        /// fails.
        /// </summary>
        [StringLength(30)]
        public string CashierName
        {
            get => _cashierName;
            set => _cashierName = value;
        }

        /// <summary>
        /// SignedDate and IsSigned are stored independently, and nothing here sets one from the
        /// other, so callers must keep them consistent.
        /// </summary>
        public DateTime? SignedDate
        {
            get => _signedDate;
            set => _signedDate = value;
        }

        public bool IsSigned
        {
            get => _isSigned;
            set => _isSigned = value;
        }

        /// <summary>
        /// Required rejects only a null list; an empty list passes, and the attribute does not
        /// validate the line items inside it.
        /// </summary>
        [Required]
        public List<DocumentReturnToSupplierOrderLineItem> DocumentReturnToSupplierOrderLineItemList
        {
            get => _documentReturnToSupplierOrderLineItemList;
            set => _documentReturnToSupplierOrderLineItemList = value;
        }

        public int ItemsCount
        {
            get => _itemsCount;
            set => _itemsCount = value;
        }

        public decimal TotalSales
        {
            get => _totalSales;
            set => _totalSales = value;
        }

        public decimal TotalCost
        {
            get => _totalCost;
            set => _totalCost = value;
        }

        /// <summary>
        /// Nullable bool with three states: true, false, or null when it has never been set.
        /// </summary>
        public bool? IsAutoReturn
        {
            get => _isAutoReturn;
            set => _isAutoReturn = value;
        }

        public int Status
        {
            get => _status;
            set => _status = value;
        }

        public string DocumentInboundDeliveryOrderNumber
        {
            get => _documentInboundDeliveryOrderNumber;
            set => _documentInboundDeliveryOrderNumber = value;
        }

        public Guid? DocumentInboundDeliveryOrderGuid
        {
            get => _documentInboundDeliveryOrderGuid;
            set => _documentInboundDeliveryOrderGuid = value;
        }
    }
}
