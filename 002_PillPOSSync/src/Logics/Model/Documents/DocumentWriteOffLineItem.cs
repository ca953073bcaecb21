/*
 * One line of a write-off document. It is linked to its header by DocumentWriteOffGuid, and
 * IsSentToServer is set when the document is sent.
 */
using System;

namespace Pill.POS.Sync.Logics.Model.Documents
{
    public class DocumentWriteOffLineItem : AuditEntity
    {
        public Guid DocumentWriteOffLineItemGuid { get; set; }
        public Guid DocumentWriteOffGuid { get; set; }
        public int DetailId { get; set; }
        public Guid ItemGuid { get; set; }
        public int ItemId { get; set; }
        public DateTime CreatedOnUtc { get; set; }
        public decimal Qty { get; set; }
        public bool IsSentToServer { get; set; }
        public Guid? SyncId { get; set; }
    }
}
