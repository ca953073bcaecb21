/*
 * Holds one sales-price record for a product: its price type, the DateFrom–DateTill span and a
 * list of conditions.
 */
using System;
using System.Collections.Generic;

namespace Pill.POS.Sync.Logics.Model.Finance
{
    public class ProductPriceSales : BaseEntity
    {        
        public Guid ProductPriceSalesGuid { get; set; }        
        public Guid ProductGuid { get; set; }        
        public Guid ProductPriceSalesTypeGuid { get; set; }        
        public DateTime DateFrom { get; set; }        
        public DateTime DateTill { get; set; }        
        /// <summary>
        /// The constructor does not create this list, so it stays null until assigned, and readers
        /// must check for null.
        /// </summary>
        public List<ProductPriceSalesCondition> ConditionList { get; set; }

        public ProductPriceSales()
        {            
        }
    }
}
