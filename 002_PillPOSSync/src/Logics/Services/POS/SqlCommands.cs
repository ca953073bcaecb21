namespace Pill.POS.Sync.Logics.Services.POS
{
    /// <summary>
    /// SQL of the POS services (retail incentives, stop list, notifications).
    /// </summary>
    public static class SqlCommands
    {
        public const string RetailIncentiveOffer = "";
        public const string RetailIncentiveOfferBuy = "";
        public const string RetailIncentiveOfferBuyProductGroup = "";
        public const string RetailIncentiveOfferBuyProductGroupProduct = "";
        public const string RetailIncentiveOfferGetProductGroupProduct = "";
        public const string ProductStopListItem = "";
        public const string PosNotification = "";
    }
}
