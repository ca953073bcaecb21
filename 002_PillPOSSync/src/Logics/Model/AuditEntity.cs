/*
 * Audit fields for creation and modification times and authors, which BaseEntity and through it
 * every model shown here inherit.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;

namespace Pill.POS.Sync.Logics.Model
{
    public class AuditEntity
    {
        
        /// <summary>
        /// Nullable, so an entity with no recorded time keeps null rather than DateTime.MinValue.
        /// </summary>
        public DateTime? CreatedOn { get; set; }
        
        public DateTime? ModifiedOn { get; set; }
        
        [System.ComponentModel.DataAnnotations.StringLength(100)]
        public string CreatedBy { get; set; }
        
        [System.ComponentModel.DataAnnotations.StringLength(100)]
        public string ModifiedBy { get; set; }
        public int? GcRecord { get; set; }
    }
}
