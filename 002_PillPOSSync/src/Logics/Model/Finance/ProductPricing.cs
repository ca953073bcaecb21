namespace Pill.POS.Sync.Logics.Model.Finance
{
    /// <summary>
    /// Pricing rule for a product, optionally narrowed to one batch by code or guid; every margin
    /// and price field is nullable, so null means no rule of that kind.
    /// </summary>
    public class ProductPricing : BaseEntity 
    {
        /// <summary>
        /// Идентификатор
        /// </summary>
        public System.Guid ProductPricingGuid { get; set; }

        /// <summary>
        /// Идентификатор продукции
        /// </summary>
        public System.Guid ProductGuid { get; set; }

        /// <summary>
        /// Номер группы
        /// </summary>
        public string ProductBatchCode { get; set; }

        public System.Guid? ProductBatchGuid { get; set; }

        /// <summary>
        /// Фиксированная наценка
        /// </summary>
        public decimal? FixedMargin { get; set; }

        /// <summary>
        /// Минимальная наценка
        /// </summary>
        public decimal? MinimumMargin { get; set; }

        /// <summary>
        /// Фиксированная цена
        /// </summary>
        public decimal? FixedPrice { get; set; }

        /// <summary>
        /// Максимальная наценка
        /// </summary>
        public decimal? MaximumMargin { get; set; }

        /// <summary>
        /// Округлить до верхнего значения
        /// </summary>
        public bool RoundUp { get; set; }

        /// <summary>
        /// Округлить до нижнего значения
        /// </summary>
        public bool RoundDown { get; set; }

        /// <summary>
        /// Records start not deleted.
        /// </summary>
        public ProductPricing()
        {
            Deleted = false;
        }
    }
}
