/*
 * Holds one line of a return-to-supplier document as private fields behind plain get/set
 * properties, with no logic of its own. The line points to its parent document through
 * DocumentReturnToSupplierGuid and carries product, batch, unit, quantity and money values. The
 * only rules are the DataAnnotations attributes, which take effect only when a DataAnnotations
 * validator is run over the object. The setters themselves accept any value.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Pill.POS.Sync.Logics.Model.Documents
{
    public class DocumentReturnToSupplierLineItem : BaseEntity
    {
        private Guid _documentReturnToSupplierLineItemGuid;
        private Guid _documentReturnToSupplierGuid;
        private int _orderNumber;
        private string _productDisplayName;
        private Guid _productGuid;
        private string _productBatchSapCode;
        /// <summary>
        /// Nullable, so a line can exist without a batch reference and stays null until set, unlike
        /// the non-nullable Guid fields, which default to Guid.Empty.
        /// </summary>
        private Guid? _productBatchGuid;
        private string _productBatchCode;
        private string _series;
        private DateTime? _expirationDate;
        private decimal _quantity;
        private Guid _productUnitGuid;
        private decimal _totalSales;
        private decimal _totalCost;
        private decimal _unitNumerator;
        private decimal _unitDenominator;
        private Guid _productUnitInfoGuid;
        private Guid? _confirmedDocumentInboundDeliveryLineItemGuid;
        private decimal _confirmedQuantity;

        public Guid DocumentReturnToSupplierLineItemGuid
        {
            get => _documentReturnToSupplierLineItemGuid;
            set => _documentReturnToSupplierLineItemGuid = value;
        }

        public Guid DocumentReturnToSupplierGuid
        {
            get => _documentReturnToSupplierGuid;
            set => _documentReturnToSupplierGuid = value;
        }

        public int OrderNumber
        {
            get => _orderNumber;
            set => _orderNumber = value;
        }

        /// <summary>
        /// StringLength checks only a maximum here, and a null value passes it, so a missing
        /// display name is not rejected by this attribute, while a 501-character name fails
        /// validation.
        /// </summary>
        [StringLength(500)]
        public string ProductDisplayName
        {
            get => _productDisplayName;
            set => _productDisplayName = value;
        }

        public Guid ProductGuid
        {
            get => _productGuid;
            set => _productGuid = value;
        }

        /// <summary>
        /// The three batch text fields share a 30-character cap: null and empty strings pass, and a
        /// 31-character code fails.
        /// </summary>
        [StringLength(30)]
        public string ProductBatchSapCode
        {
            get => _productBatchSapCode;
            set => _productBatchSapCode = value;
        }

        public Guid? ProductBatchGuid
        {
            get => _productBatchGuid;
            set => _productBatchGuid = value;
        }

        [StringLength(30)]
        public string ProductBatchCode
        {
            get => _productBatchCode;
            set => _productBatchCode = value;
        }

        [StringLength(30)]
        public string Series
        {
            get => _series;
            set => _series = value;
        }

        public DateTime? ExpirationDate
        {
            get => _expirationDate;
            set => _expirationDate = value;
        }

        /// <summary>
        /// No attribute bounds the quantities, totals or unit values, so attribute-based validation
        /// accepts zero or negative decimals; any range rule must be enforced by the code that
        /// fills the line.
        /// </summary>
        public decimal Quantity
        {
            get => _quantity;
            set => _quantity = value;
        }

        public Guid ProductUnitGuid
        {
            get => _productUnitGuid;
            set => _productUnitGuid = value;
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

        public decimal UnitNumerator
        {
            get => _unitNumerator;
            set => _unitNumerator = value;
        }

        public decimal UnitDenominator
        {
            get => _unitDenominator;
            set => _unitDenominator = value;
        }

        public Guid ProductUnitInfoGuid
        {
            get => _productUnitInfoGuid;
            set => _productUnitInfoGuid = value;
        }

        /// <summary>
        /// Stored separately from ConfirmedQuantity, and the class does not tie them together, so a
        /// confirmed quantity can be set while this reference is still null.
        /// </summary>
        public Guid? ConfirmedDocumentInboundDeliveryLineItemGuid
        {
            get => _confirmedDocumentInboundDeliveryLineItemGuid;
            set => _confirmedDocumentInboundDeliveryLineItemGuid = value;
        }

        public decimal ConfirmedQuantity
        {
            get => _confirmedQuantity;
            set => _confirmedQuantity = value;
        }
    }
}
