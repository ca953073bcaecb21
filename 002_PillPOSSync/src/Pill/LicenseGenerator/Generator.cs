namespace Pill.LicenseGenerator
{
    /// <summary>
    /// The hardware id generator, under the name its callers use.
    /// </summary>
    public static class Generator
    {
        public static string GetHardwareId(bool includeFirst, bool includeSecond, bool includeThird, bool includeFourth)
            => PFg9Q9FFROM42TLg9w4.nsyn7BFCXa9avqcjn3Y.hRPyuJ5CVE(includeFirst, includeSecond, includeThird, includeFourth);
    }
}
