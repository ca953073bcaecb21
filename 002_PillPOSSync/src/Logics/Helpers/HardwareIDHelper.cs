namespace Pill.POS.Sync.Logics.Helpers
{
    public static class HardwareIDHelper
    {
        /// <summary>
        /// The same id the credentials carry, so config and head office see one value.
        /// </summary>
        public static string GetHardwareId_Type1() => HardwareGenerator.GetHardwareId();
    }
}
