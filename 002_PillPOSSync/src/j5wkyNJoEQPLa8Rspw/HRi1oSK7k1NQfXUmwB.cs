using System.Security.Cryptography;

namespace j5wkyNJoEQPLa8Rspw
{
    internal static partial class HRi1oSK7k1NQfXUmwB
    {
        /// <summary>
        /// The hash the hardware-id builders read: MD5, 16 bytes, so every index they read (up to 15) exists.
        /// </summary>
        internal static byte[] jEQ3JNRvc0(byte[] data)
        {
            using (var md5 = MD5.Create())
                return md5.ComputeHash(data);
        }
    }
}
