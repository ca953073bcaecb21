namespace Pill.POS.Sync.Logics.Helpers
{
    public static class ServiceTypeHelper
    {
        /// <summary>
        /// The service type a result reports: the service's class name.
        /// </summary>
        public static string GetServiceType<T>() => typeof(T).Name;
    }
}
