/*
 * Holds a product label and serial number for one inbound delivery line item. Unlike the other
 * models it does not derive from BaseEntity, so it declares its own created and modified audit
 * fields and a long RowVersionValue.
 */
using System;

namespace Pill.POS.Sync.Logics.Model.Documents
{
    public class DocumentInboundDeliveryLineItemProductLabel
    {
        public DocumentInboundDeliveryLineItemProductLabel () { }
        public DateTime? CreatedOn { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public string CreatedBy { get; set; }
        public string ModifiedBy { get; set; }
        public Guid DocumentInboundDeliveryLineItemProductLabelGuid { get; set; }
        public Guid DocumentInboundDeliveryLineItemGuid { get; set; }
        public string ProductLabel { get; set; }
        public string SerialNumber { get; set; }
        /// <summary>
        /// Nullable, so an unset state stays distinct from any numeric state.
        /// </summary>
        public int? ActCheckedState { get; set; }
        public string ProductCode { get; set; }
        /// <summary>
        /// Null while the label is tied to no check line item.
        /// </summary>
        public Guid? DocumentCheckLineItemGuid { get; set; }
        public string Note { get; set; }
        public long RowVersionValue { get; set; }
    }
}
