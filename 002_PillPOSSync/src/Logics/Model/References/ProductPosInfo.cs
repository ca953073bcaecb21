/*
 * POS data record with a storage location string and a QuickProduct flag, identified by its own
 * Guid.
 */
using System;

namespace Pill.POS.Sync.Logics.Model.References
{
    public class ProductPosInfo : BaseEntity
    {
        
        public Guid ProductPosInfoGuid { get; set; }

        
        public string StorageLocation { get; set; }

        
        public bool QuickProduct { get; set; }
    }
}
