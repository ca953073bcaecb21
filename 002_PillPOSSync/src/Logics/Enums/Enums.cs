/*
 * Names used by the sync code: one enum of document classes and two classes of service-type
 * strings.
 */
namespace Pill.POS.Sync.Logics.Enums
{
    public enum DocumentClassType
    {
        StorageMovement,
        SanitaryNorm
    }

    /// <summary>
    /// Each value is the same text as its constant name, so the string can be compared directly
    /// with a stored or reported service type.
    /// </summary>
    public static class ServiceTypes
    {
        public const string Region = "Region";
        public const string OfficialDetail = "OfficialDetail";
        public const string WorkingTime = "WorkingTime";
        public const string MoneyOperation = "MoneyOperation";
    }

    /// <summary>
    /// These values are request names, each ending in ByGuid.
    /// </summary>
    public static class ServicesTypes
    {
        public const string GetReturnToSupplierOrderByGuid = "GetReturnToSupplierOrderByGuid";
        public const string GetCheckInsurancePolicyByGuid = "GetCheckInsurancePolicyByGuid";
        public const string GetCheckOFDByGuid = "GetCheckOFDByGuid";
    }
}
