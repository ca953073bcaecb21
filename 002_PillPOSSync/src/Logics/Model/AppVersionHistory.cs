/*
 * Plain data model for one report of which app version a host at a shop ran, with length limits on
 * its text fields.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Pill.POS.Sync.Logics.Model
{
    public class AppVersionHistory
    {
        public System.Guid AppVersionHistoryGuid { get; set; }
        [StringLength(30)]
        public string ShopSapCode { get; set; }
        [StringLength(20)]
        public string AppName { get; set; }
        [StringLength(20)]
        public string AppVersion { get; set; }
        [StringLength(50)]
        public string HostName { get; set; }
        /// <summary>
        /// CreatedOn is a non-nullable DateTime, so an unset value is DateTime.MinValue.
        /// </summary>
        public System.DateTime CreatedOn { get; set; }
    }
}
