/*
 * Checks that the helper's hardware id equals the one from HardwareGenerator, comes back unchanged
 * on a second call and is not empty, and that changing one flag passed to the license generator
 * changes the id it builds.
 */
using Pill.POS.Sync.Logics.Helpers;
using Xunit;

namespace Pill.POS.Sync.Tests
{
    public class HardwareIdTests
    {
        [Fact]
        public void ConfigIdAndCredentialsIdAreOneStableValue()
        {
            var configId = HardwareIDHelper.GetHardwareId_Type1();

            Assert.Equal(HardwareGenerator.GetHardwareId(), configId);
            Assert.Equal(configId, HardwareIDHelper.GetHardwareId_Type1());
            Assert.NotEmpty(configId);
        }

        [Fact]
        public void FlagsChooseTheSegmentsOfTheId()
        {
            Assert.NotEqual(Pill.LicenseGenerator.Generator.GetHardwareId(true, true, true, false),
                Pill.LicenseGenerator.Generator.GetHardwareId(true, false, true, false));
        }
    }
}
