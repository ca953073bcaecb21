using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;

namespace PFg9Q9FFROM42TLg9w4
{
    /// <summary>
    /// The hardware-component readers and their caches. Each value is read once per process; a component
    /// that cannot be read gives an empty string.
    /// </summary>
    internal sealed partial class nsyn7BFCXa9avqcjn3Y
    {
        private static bool uM0TgW7MGO, gGKTdeCa7x, MnkTWSaLNV, hX2TE695c2, xuZTDsqs09, rjUTo79r1E, tveyRead, ftVyRead, umKyRead;
        private static string ElYT2oUPd2, IyoTMfLxOZ, SBaT9bJgAL, gqiTlEE1A4, XlJT0SQOwh, FvmTJTjr3F, tveyValue, ftVyValue, umKyValue;

        /// <summary>
        /// GSA component. No plain .NET call gives it, so it reads as empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string TveyKmVTVS()
        {
            if (!tveyRead)
            {
                tveyRead = true;
                tveyValue = "";
            }
            return tveyValue;
        }

        /// <summary>
        /// MAC component: the address of the first network interface that has one, loopback left out.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string FtVyCyrxjh()
        {
            if (!ftVyRead)
            {
                ftVyRead = true;
                try
                {
                    ftVyValue = NetworkInterface.GetAllNetworkInterfaces()
                        .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                        .Select(n => n.GetPhysicalAddress().ToString())
                        .Where(a => a.Length > 0 && a.Trim('0').Length > 0)
                        .OrderBy(a => a)
                        .FirstOrDefault() ?? "";
                }
                catch
                {
                    ftVyValue = "";
                }
            }
            return ftVyValue;
        }

        /// <summary>
        /// Processor component: the processor identifier the system reports (PROCESSOR_IDENTIFIER), empty where
        /// there is none.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string umKyz5WwPh()
        {
            if (!umKyRead)
            {
                umKyRead = true;
                umKyValue = Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER") ?? "";
            }
            return umKyValue;
        }

        /// <summary>
        /// The other MAC, processor and volume readers the joiners name read the same components as the readers the
        /// hardware id uses.
        /// </summary>
        private static string dsyyAw5OXK() => FtVyCyrxjh();

        private static string DddysaIqrl() => umKyz5WwPh();

        private static string hoMyXr8O9Y() => sVQy867xLn();

        internal static class sMqNTJFekVUKCFZCLYI
        {
            /// <summary>
            /// The system's own identity is not readable here; the caller falls back to its fixed value.
            /// </summary>
            internal static string du8IuqK54h() => throw new PlatformNotSupportedException();
        }
    }
}
