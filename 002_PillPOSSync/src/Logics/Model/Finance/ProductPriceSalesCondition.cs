using System;
using System.ComponentModel.DataAnnotations;
using System.Data.SqlTypes;

namespace Pill.POS.Sync.Logics.Model.Finance
{
    /// <summary>
    /// One price condition for a single product batch, carrying both a fixed amount and a percent.
    /// </summary>
    public class ProductPriceSalesCondition : BaseEntity
    {
        /// <summary>
        /// Гуид элемента таблицы
        /// </summary>
        public Guid ProductPriceSalesConditionGuid { get; set; }
        /// <summary>
        /// Refers to the parent sales price record rather than identifying this row.
        /// </summary>
        public Guid ProductPriceSalesGuid { get; set; }
        /// <summary>
        /// СапКод партии продукта
        /// </summary>
        public string ProductBatchSapCode { get; set; }
        /// <summary>
        /// Сумма условия 
        /// </summary>
        public decimal ConditionAmount { get; set; }
        /// <summary>
        /// Процент условия
        /// </summary>
        public decimal ConditionPercent { get; set; }
    }
}
