/*
 * Returns this machine's hardware identifier from the license generator, using fixed flags.
 */
namespace Pill.POS.Sync.Logics.Helpers
{
    public class HardwareGenerator
    {
        public static string GetHardwareId()
        {
            return Pill.LicenseGenerator.Generator.GetHardwareId(true, true, true, false);
        }
    }
}
