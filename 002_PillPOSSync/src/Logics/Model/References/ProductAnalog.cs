/*
 * Links two products as analogs; the second Guid is nullable, unlike the first.
 */
using System;

namespace Pill.POS.Sync.Logics.Model.References
{
    public class ProductAnalog : BaseEntity
    {
        
        public Guid ProductAnalogGuid { get; set; }

       
        public Guid Product1Guid { get; set; }

        
        public Guid? Product2Guid { get; set; }
    }
}
