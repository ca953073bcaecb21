/*
 * Holds one sales price type: a Guid key plus a SapCode and a Name, with no length limits
 * declared.
 */
using System;

namespace Pill.POS.Sync.Logics.Model.Finance
{
    public class ProductPriceSalesType : BaseEntity
    {
        /// <summary>
        /// Гуид элемента таблицы
        /// </summary>
        public Guid ProductPriceSalesTypeGuid { get; set; }
        public string SapCode { get; set; }
        public string Name { get; set; }
    }
}
