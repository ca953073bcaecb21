using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

namespace PFg9Q9FFROM42TLg9w4
{
    /// <summary>
    /// The record the machine and licence data travel in, its key, the identifier readers the licence provider calls,
    /// and the cipher the records are read through.
    /// </summary>
    internal sealed partial class nsyn7BFCXa9avqcjn3Y
    {
        /// <summary>
        /// Hex text of a digest.
        /// </summary>
        internal static string jDeTfYQc60(byte[] hash) => BitConverter.ToString(hash).Replace("-", "");

        /// <summary>
        /// This machine's component record, as rEDySQ14g0 builds it.
        /// </summary>
        internal static JQ4yb1FVoyHKXjOTwRh sH7TyH5oaY() => new JQ4yb1FVoyHKXjOTwRh(new MemoryStream(new nsyn7BFCXa9avqcjn3Y().rEDySQ14g0()));

        /// <summary>
        /// The record decoder is the file cipher's Decrypt: same arguments, and it reads the whole stream whatever its position.
        /// </summary>
        internal byte[] a8uyJX0hSO(MemoryStream input, bool useCurrentKeys) => new Security.FileCipher().Decrypt(input, useCurrentKeys);

        /// <summary>
        /// A record: named sections read from and written to text, one "[name]" line per section and one
        /// "key=value" line per entry (a non-empty comment goes on a ";" line before its entry).
        /// </summary>
        internal sealed class JQ4yb1FVoyHKXjOTwRh
        {
            private readonly Sections sections = new Sections();

            internal JQ4yb1FVoyHKXjOTwRh()
            {
            }

            internal JQ4yb1FVoyHKXjOTwRh(Stream stream) => Read(new StreamReader(stream).ReadToEnd());

            internal JQ4yb1FVoyHKXjOTwRh(string path) => Read(File.ReadAllText(path));

            internal Sections It3tLEAQCn() => sections;

            internal void dW6tNVwRe0(StreamWriter writer)
            {
                foreach (dCKnLtFIkHA54I6v2PI section in sections)
                {
                    writer.WriteLine("[" + section.Name + "]");
                    for (int i = 0; i < section.T2fVZpJAYU(); i++)
                    {
                        Entry entry = section.wfRVvEx3pw(i);
                        if (!string.IsNullOrEmpty(entry.Comment))
                            writer.WriteLine(";" + entry.Comment);
                        writer.WriteLine(entry.Key + "=" + entry.Value);
                    }
                }
                writer.Flush();
            }

            private void Read(string text)
            {
                dCKnLtFIkHA54I6v2PI section = null;
                foreach (string raw in text.Split('\n'))
                {
                    string line = raw.TrimEnd('\r');
                    if (line.StartsWith("[") && line.EndsWith("]"))
                        section = sections.QGbVgYCRSE(new dCKnLtFIkHA54I6v2PI(line.Substring(1, line.Length - 2)));
                    else if (section != null && !line.StartsWith(";") && line.IndexOf('=') >= 0)
                        section.SifVBF3CTB(line.Substring(0, line.IndexOf('=')), line.Substring(line.IndexOf('=') + 1), "");
                }
            }
        }

        internal sealed class Sections : List<dCKnLtFIkHA54I6v2PI>
        {
            internal dCKnLtFIkHA54I6v2PI vBQVlrWpg6(string name) => Find(s => s.Name == name);

            internal dCKnLtFIkHA54I6v2PI yyCV96Iaw3(int index) => this[index];

            internal dCKnLtFIkHA54I6v2PI QGbVgYCRSE(dCKnLtFIkHA54I6v2PI section)
            {
                Add(section);
                return section;
            }
        }

        /// <summary>
        /// A named section of a record: its entries in the order they were first set.
        /// </summary>
        internal sealed class dCKnLtFIkHA54I6v2PI
        {
            private readonly List<Entry> entries = new List<Entry>();

            internal dCKnLtFIkHA54I6v2PI(string name) => Name = name;

            internal string Name { get; }

            internal void SifVBF3CTB(string key, string value, string comment)
            {
                Entry entry = entries.Find(e => e.Key == key);
                if (entry == null)
                    entries.Add(entry = new Entry { Key = key });
                entry.Value = value;
                entry.Comment = comment;
            }

            /// <summary>
            /// The value under the key, null when the section has none.
            /// </summary>
            internal string SoXV3cD60j(string key) => entries.Find(e => e.Key == key)?.Value;

            internal int T2fVZpJAYU() => entries.Count;

            internal Entry wfRVvEx3pw(int index) => entries[index];
        }

        internal sealed class Entry
        {
            internal string Key, Value, Comment;

            internal string TdEtq81ZIX() => Value;
        }

        /// <summary>
        /// A licence's public key. It holds no key until one is loaded from its text; with none, its bytes are empty,
        /// so no key comparison can pass and no signature verifies.
        /// </summary>
        internal sealed class toxhNaFrRsXBTUw5HKf
        {
            private RSA key;

            internal byte[] LXZtvAKn2U() => key == null ? new byte[0] : key.ExportParameters(false).Modulus;

            internal RSA KhDtfHpmZS() => key;

            internal string gmvtFk2nCx() => key == null ? "" : key.ToXmlString(false);

            internal void r2LtUXrtXB(string text)
            {
                if (string.IsNullOrEmpty(text))
                    return;
                RSA loaded = RSA.Create();
                loaded.FromXmlString(text);
                key = loaded;
            }

            internal static bool wVWt3Dbjlj(RSA publicKey, byte[] data, byte[] signature)
                => publicKey != null && publicKey.VerifyData(data, signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        }

        /// <summary>
        /// The identifiers a licence's machine binding is compared with: the builders of this class under the names
        /// the licence provider calls.
        /// </summary>
        internal static class hE3gqEFSc0AAFEQIdK8
        {
            internal static string AEyTCDu6gj(byte[] value) => Convert.ToBase64String(value ?? new byte[0]);

            internal static bool KpHBU3NqTh(string id, bool gsa, bool mac, bool processor, bool volume) => id == hRPyuJ5CVE(gsa, mac, processor, volume);

            internal static string p2eBF8Oey3() => Environment.MachineName;

            internal static string oh4TObIkrv() => VlbyhcSbVv();

            internal static string CeIT8Sa7V7(bool gsa, bool mac, bool processor, bool volume) => AJ2y4g7yVO(gsa, mac, processor, volume);

            internal static string ppwTwfQxWK(bool gsa, bool mac, bool processor, bool volume) => NxJyLK5XP3(gsa, mac, processor, volume);

            internal static string S33Thjj3Yf(bool gsa, bool mac, bool processor, bool volume) => VmOyb1JbGb(gsa, mac, processor, volume);

            internal static string m3hTq9OELh(bool gsa, bool mac, bool processor, bool volume) => VNJy73oUrq(gsa, mac, processor, volume);

            internal static string DrBTXYkww6(bool gsa, bool mac, bool processor, bool volume) => fCEyxC1jSZ(gsa, mac, processor, volume);

            internal static string ifETAcfcKC(bool gsa, bool mac, bool processor, bool volume) => D2vyjiBlxd(gsa, mac, processor, volume);

            internal static string ydaTKnn9je(bool gsa, bool mac, bool processor, bool volume) => sKoyei5iBU(gsa, mac, processor, volume);
        }

        private struct Wo0dfiFlm6ohDjGnxhw
        {
        }

        private struct AbPOryFoPN7LNLUh6d7
        {
        }

        private struct JDskh7Fi1t5uUfo8hN5
        {
        }
    }
}
