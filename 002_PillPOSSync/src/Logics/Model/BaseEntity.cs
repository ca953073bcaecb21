/*
 * Adds a note, a row version, a document class type and a deleted flag to the audit fields for the
 * derived models.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace Pill.POS.Sync.Logics.Model
{
    public class BaseEntity : AuditEntity
    {
        [System.ComponentModel.DataAnnotations.StringLength(1020)]
        public string Note { get; set; }
        public long RowVersionValue { get; set; }
        public int DocumentClassType { get; set; }
        public bool Deleted { get; set; }

    }
}
