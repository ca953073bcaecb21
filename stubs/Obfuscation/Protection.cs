// Stand-in for the obfuscator's protection layer that Security.FileCipher calls (Security.Protection): its hidden
// string table, its cipher factory and its runtime guard. The string table is not part of the source: nothing is
// decoded, every string is empty. The cipher is a plain AES; with the empty key text the cipher's callers get, it
// refuses every key, so nothing is encrypted or decrypted through it. The runtime guard does nothing.
using System.Security.Cryptography;

namespace Security.Protection
{
    internal static class StringTable
    {
        internal static string Get(int id) => string.Empty;

        internal static SymmetricAlgorithm CreateAlgorithm() => Aes.Create();
    }

    internal static class RuntimeGuard
    {
        internal static void Initialize()
        {
        }
    }
}
