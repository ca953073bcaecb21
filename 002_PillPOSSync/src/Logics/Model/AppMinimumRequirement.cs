/*
 * Plain data model for an app's minimum-version rule, with audit fields inherited from
 * AuditEntity, numeric version thresholds and two flags about when updating applies.
 */
using System;
using System.ComponentModel.DataAnnotations;


namespace Pill.POS.Sync.Logics.Model
{
    public class AppMinimumRequirement : AuditEntity
    {
        public System.Guid AppMinimumRequirementGuid { get; set; }
        /// <summary>
        /// StringLength is a data-annotation limit, enforced only where validation or a schema
        /// mapping reads these attributes.
        /// </summary>
        [StringLength(20)]
        public string AppName { get; set; }
        [StringLength(20)]
        public string AppVersion { get; set; }
        public long RowVersionValue { get; set; }
        public long ClientVersionValue { get; set; }
        public long ClientPreBetaVersionValue { get; set; }
        public long ClientBetaVersionValue { get; set; }
        public bool IsOnUpdateMode { get; set; }
        public bool IsOnlyAfterWorkingHours { get; set; }
    }
}
