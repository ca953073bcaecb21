#region

using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

#endregion

namespace Pill.POS.Sync.MaxiSyncer
{
    /// <summary>
    /// Модель для формирования остатков по производиелйной точке
    /// </summary>
    public class ProductBatchRestModel
    {
        /// <summary>
        /// Backing field for PieceUnitRest. It only ever holds null or a non-zero value, because
        /// the setter turns 0 into null.
        /// </summary>
        private decimal? pieceUnitRest;

        /// <summary>
        /// Производиелйная точка
        /// </summary>
        public Guid POSStoreGuid { get; set; }
        /// <summary>
        /// Партия
        /// </summary>
        public Guid ProductBatchGuid { get; set; }
        /// <summary>
        /// Код партии
        /// </summary>
        [DisplayName("Код партии")]
        public string ProductBatchCode { get; set; }

        /// <summary>
        /// SAP код товара
        /// </summary>
        [DisplayName("SAP код")]
        public string ProductBatchSapCode { get; set; }

        /// <summary>
        /// Наименование товара
        /// </summary>
        [DisplayName("Наименование")]
        public string ProductName { get; set; }
        /// <summary>
        /// Производитель
        /// </summary>

        [DisplayName("Производитель")]
        public string FactoryName { get; set; }
        /// <summary>
        /// Приход по партии
        /// </summary>

        [DisplayName("Количество прихода")]
        [DisplayFormat(DataFormatString = "n3")]
        public decimal QuantityActual { get; set; }
        /// <summary>
        /// Остаток по партии
        /// </summary>
        [DisplayFormat(DataFormatString = "n3")]
        [DisplayName("Остаток всего")]
        public decimal Rest { get; set; }
        /// <summary>
        /// Серия
        /// </summary>
        [DisplayName("Серия")]
        public string Series { get; set; }
        /// <summary>
        /// Срок годности
        /// </summary>
        [DisplayName("Cрок годности")]
        public DateTime? ExpirationDate { get; set; }
        /// <summary>
        /// Цена закупки
        /// </summary>
        [DisplayName("Покупная цена")]
        [DisplayFormat(DataFormatString = "n2")]
        public decimal? PriceBuy { get; set; }
        /// <summary>
        /// Цена продажи
        /// </summary>
        [DisplayName("Цена")]
        [DisplayFormat(DataFormatString = "n2")]
        public decimal? PriceSales { get; set; }
        /// <summary>
        /// Штрих-код
        /// </summary>
        [DisplayName("Штрих-код")]
        public string BarcodeEan { get; set; }
        /// <summary>
        /// Ед. измерения
        /// </summary>
        [DisplayName("Единица измерение")]
        public string UnitName { get; set; }
        /// <summary>
        /// Группа
        /// </summary>
        [DisplayName("Группа")]
        public string GroupName { get; set; }
        /// <summary>
        /// Форма
        /// </summary>
        [DisplayName("Форма")]
        public string ProductForm { get; set; }
        /// <summary>
        /// Страна
        /// </summary>
        [DisplayName("Страна")]
        public string Country { get; set; }
        /// <summary>
        /// Категория
        /// </summary>
        [DisplayName("Категория")]
        public string Category { get; set; }
        /// <summary>
        /// международное название
        /// </summary>
        [DisplayName("МНН")]
        public string InternationalName { get; set; }
        /// <summary>
        /// Бренд
        /// </summary>
        [DisplayName("Бренд")]
        public string Brand { get; set; }
        /// <summary>
        /// Фармокологическое действие
        /// </summary>
        [DisplayName("Фармокологическое действие")]
        public string PharmachologicEffect { get; set; }
        /// <summary>
        /// Тип рецепта
        /// </summary>
        [DisplayName("Тип рецепта")]
        public string ReceiptType { get; set; }
        /// <summary>
        /// Поставщик
        /// </summary>
        [DisplayName("Поставщик")]
        public string SupplierName { get; set; }
        /// <summary>
        /// Режим температурного хранения
        /// </summary>
        [DisplayName("Режим температ. хранения")]
        public string SavingTemperature { get; set; }
        /// <summary>
        /// Способ применения
        /// </summary>
        [DisplayName("Способ применения")]
        public string UsingType { get; set; }

        /// <summary>
        /// Остаток (основной)
        /// </summary>
        [DisplayName("Остаток")]
        public decimal UnitRest { get; set; }
        /// <summary>
        /// Остаток деленных
        /// </summary>
        [DisplayName("Деленных")]
        public decimal? PieceUnitRest
        {
            // Returns the normalised value. Null means either that nothing was set or that zero
            // was assigned, and the two cases cannot be told apart.
            get => this.pieceUnitRest;
            set
            {
                // Both null and zero are stored as null, so a batch with no divided pieces shows
                // an empty "Деленных" cell instead of 0. As a result, the getter never returns 0.
                // Code that reads this value must treat null as "no pieces", and assigning 0 and
                // reading it back yields null.
                if ((value ?? 0) == 0) 
                {
                    this.pieceUnitRest = null;
                }
                else
                {
                    // Negative values are kept as given. Only exactly zero is normalised to null.
                    this.pieceUnitRest = value;
                }
            }
        }

        /// <summary>
        /// Единица измерения основная
        /// </summary>
        public Guid ProductUnitInfoGuid { get; set; }
        /// <summary>
        /// Единица измерения деленных
        /// </summary>
        public Guid PieceProductUnitInfoGuid { get; set; }

        /// <summary>
        /// Единица измерения деленных
        /// </summary>
        [DisplayName("Единица измерение деленных")]
        public string PieceUnitName { get; set; }

        /// <summary>
        /// Цена со скидкой
        /// </summary>
        [DisplayName("Цена скидки")]
        public decimal? PriceSalesDiscount { get; set; }

        /// <summary>
        /// Наценка
        /// </summary>
        [DisplayName("Наценка")]
        [DisplayFormat(DataFormatString = "n2")]
        public decimal? PriceSalesExtraCharge
        {
            // Read-only and recomputed on every access from PriceBuy and PriceSales. It is never
            // stored, so changing either price changes the displayed markup straight away. The
            // "n2" format rounds it only for display.
            get
            {
                // These constants are int, but they are promoted to decimal in the formula, so the
                // markup is computed entirely in decimal without binary floating-point rounding.
                const int oneReduceValue = 1;
                const int oneHundredMultiplierValue = 100;
                
                // A null or zero buying price returns null. This avoids a DivideByZeroException
                // from decimal division and leaves the markup cell empty in the grid rather than
                // showing a meaningless figure.
                if ((this.PriceBuy ?? 0) == 0)
                {
                    return null;
                }
                // Markup is expressed as a percentage of the buying price. For example, buying at
                // 80.00 and selling at 100.00 gives (100 / 80 − 1) × 100 = 25.00. If PriceSales is
                // null, the lifted decimal arithmetic makes the whole result null instead of
                // throwing.
                decimal? priceSalesExtraCharge = ((this.PriceSales / this.PriceBuy) - oneReduceValue) *
                                                 oneHundredMultiplierValue;
                return priceSalesExtraCharge;
            }
        }

        /// <summary>
        /// Учесть НДС при продаже
        /// </summary>
        [DisplayName("НДС")]
        public bool IsVatIncludedOnSales { get; set; }

        /// <summary>
        /// SAP код поставщика
        /// </summary>
        [DisplayName("Код поставщика")]
        public string ConsignorSapCode { get; set; }

        /// <summary>
        /// Дата документа(прихода)
        /// </summary>
        [DisplayName("Дата прихода")]
        public DateTime DocumentDate { get; set; }
        /// <summary>
        /// Дата подписания цен
        /// </summary>
        [DisplayName("Подписано")]
        public DateTime SignedDate { get; set; }

        /// <summary>
        /// Цена деленной упаковки
        /// </summary>
        [DisplayName("Цена деленных")]
        [DisplayFormat(DataFormatString = "n2")]
        public decimal? PiecePriceSales { get; set; }
        /// <summary>
        /// Место хранения
        /// </summary>
        [DisplayName("Место хранения")]
        public string StorageLocation { get; set; }
        /// <summary>
        /// Быстрый продукт
        /// </summary>
        [DisplayName("Быстрый продукт")]
        public bool QuickProduct { get; set; }
        /// <summary>
        /// Блокирован
        /// </summary>
        [DisplayName("Блокирован")]
        public bool? IsBlocked { get; set; }
        /// <summary>
        /// Дополнительный штрихкод
        /// </summary>
        [DisplayName("Дополнительный штрих-код")]
        public string AdditionalBarcode { get; set; }
        /// <summary>
        /// Продукт
        /// </summary>
        public Guid? ProductGuid { get; internal set; }
        /// <summary>
        /// Код ИКПУ
        /// </summary>
        [DisplayName("ИКПУ")]
        public string ProductClassCodeOFD { get; set; }
    }
}
