/*
 * Gathers machine-identifying values and turns them into bytes or strings. An instance method
 * reads a few WMI properties into a JQ4yb1FVoyHKXjOTwRh tree and serializes it. Static helpers
 * hash UTF-16 text with SHA-256. Four flag-driven builders join values from other helpers into one
 * separated string, and two more build a key from selected bytes of jEQ3JNRvc0 digests. The only
 * shared state touched is RSACryptoServiceProvider.UseMachineKeyStore, a process-wide static that
 * the two key builders set before any hashing.
 */
using System;
using System.Data;
using System.Linq;
using System.Management;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json;
using System.Linq.Expressions;
using System.Net.Http;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;
using System.Data.SqlClient;
using System.IO;
using FluentScheduler;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;
namespace PFg9Q9FFROM42TLg9w4
{
    internal sealed partial class nsyn7BFCXa9avqcjn3Y
    {
        /// <summary>
        /// Builds a JQ4yb1FVoyHKXjOTwRh, adds up to three dCKnLtFIkHA54I6v2PI records to the
        /// collection returned by It3tLEAQCn, then serializes the tree through dW6tNVwRe0 and
        /// returns the bytes written to the memory stream. Each record keeps the first instance
        /// only, so a class with zero instances adds no record and several instances still add just
        /// one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] rEDySQ14g0()
        {
            JQ4yb1FVoyHKXjOTwRh machineInfo = new JQ4yb1FVoyHKXjOTwRh();
            // The first class is enumerated through ManagementClass.GetInstances; the foreach ends
            // with a break, so only its first instance is read.
            ManagementClass search = new ManagementClass(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484330));
            ManagementObjectCollection info = search.GetInstances();
            foreach (ManagementObject info_ in info)
            {
                // Each property goes into the record under its own name, and a null value is
                // stored as an empty string, so the record always carries all three keys whatever
                // the machine reports.
                dCKnLtFIkHA54I6v2PI currentSystem = new dCKnLtFIkHA54I6v2PI(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484354));
                if (info_.Properties[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484366)].Value != null)
                    currentSystem.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484366), info_.Properties[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484366)].Value.ToString(), (string)"");
                else
                    currentSystem.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484366), (string)"", (string)"");
                if (info_.Properties[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484394)].Value != null)
                    currentSystem.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484394), info_.Properties[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484394)].Value.ToString(), (string)"");
                else
                    currentSystem.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484394), (string)"", (string)"");
                if (info_.Properties[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484412)].Value != null)
                    currentSystem.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484412), info_.Properties[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484412)].Value.ToString(), (string)"");
                else
                    currentSystem.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484412), (string)"", (string)"");

                // The record is added only after all three properties are set, and the break that
                // follows stops the loop after one instance.
                machineInfo.It3tLEAQCn().QGbVgYCRSE(currentSystem);
                break;
            }
            // The second class contributes a single property, reusing the property name read first
            // above, with the same null-to-empty rule.
            search = new ManagementClass(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484450));
            info = search.GetInstances();
            foreach (ManagementObject info_ in info)
            {
                dCKnLtFIkHA54I6v2PI currentBios = new dCKnLtFIkHA54I6v2PI(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484484));
                if (info_.Properties[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484366)].Value != null)
                    currentBios.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484366), info_.Properties[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484366)].Value.ToString(), (string)"");
                else
                    currentBios.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484366), (string)"", (string)"");

                machineInfo.It3tLEAQCn().QGbVgYCRSE(currentBios);
                break;
            }

            // These three values are filled from the searcher below and then copied into one
            // record. They start as empty strings inside the try, so a property that cannot be
            // read leaves "".
            string name, processorName, VOLUMESERIALNUMBER;

            try
            {
                // Query-based read of the third record. If the searcher or anything up to adding
                // the record throws, control passes to the catch below, which reads the same three
                // property names through ManagementClass instead.
                var vlp = new ManagementObjectSearcher(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484498)).Get();
                VOLUMESERIALNUMBER = "";
                processorName = "";
                name = "";
                foreach (ManagementObject queryObj in vlp.OfType<ManagementObject>())
                {
                    // Each property is read in its own try, because indexing an absent property
                    // throws and ToString on a null value throws NullReferenceException. One bad
                    // property must not lose the other two.
                    try
                    {
                        processorName = queryObj[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484620)].ToString();
                    }
                    catch
                    {
                    }
                    try
                    {
                        VOLUMESERIALNUMBER = queryObj[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484646)].ToString();
                    }
                    catch
                    {
                    }
                    // The loop breaks in both the success and the failure path here, so at most
                    // the first returned object is read. An empty result set leaves all three
                    // values as "".
                    try
                    {
                        name = queryObj[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484366)].ToString();
                        break;
                    }
                    catch
                    {
                        break;
                    }
                }
                {
                    // Built in a bare block after the loop, so exactly one record is added on this
                    // path even when the query returned no objects; the record then holds three
                    // empty strings.
                    dCKnLtFIkHA54I6v2PI currentstorage = new dCKnLtFIkHA54I6v2PI(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484658));
                    // The variables begin as "" and take only ToString results. The else branches
                    // therefore run only if a ToString override returned null, and they store ""
                    // as well.
                    if (name != null)
                        currentstorage.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484366), name, (string)"");
                    else
                        currentstorage.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484366), (string)"", (string)"");
                    if (VOLUMESERIALNUMBER != null)
                    {
                        currentstorage.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484646), VOLUMESERIALNUMBER, "");
                    }
                    else
                    {
                        currentstorage.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484646), (string)"", (string)"");
                    }
                    if (processorName != null)
                    {
                        currentstorage.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484620), processorName, (string)"");
                    }
                    else
                    {
                        currentstorage.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484620), (string)"", (string)"");
                    }
                    machineInfo.It3tLEAQCn().QGbVgYCRSE(currentstorage);
                }
            }

            catch
            {
                // Fallback path, reached only if the try above threw. It reads the same three
                // property names from the first instance of another class, again mapping null
                // values to "".
                search = new ManagementClass(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484680));
                info = search.GetInstances();
                foreach (ManagementObject info_ in info)
                {
                    dCKnLtFIkHA54I6v2PI currentstorage = new dCKnLtFIkHA54I6v2PI(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484658));
                    if (info_.Properties[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484366)].Value != null)
                    {
                        currentstorage.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484366), info_.Properties[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484366)].Value.ToString(), (string)"");
                    }
                    else
                    {
                        currentstorage.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484366), (string)"", (string)"");
                    }
                    if (info_.Properties[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484646)].Value != null)
                    {
                        currentstorage.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484646), info_.Properties[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484646)].Value.ToString(), (string)"");
                    }
                    else
                    {
                        currentstorage.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484646), (string)"", (string)"");
                    }
                    if (info_.Properties[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484620)].Value != null)
                    {
                        currentstorage.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484620), info_.Properties[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484620)].Value.ToString(), (string)"");
                    }
                    else
                    {
                        currentstorage.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484620), (string)"", (string)"");
                    }

                    machineInfo.It3tLEAQCn().QGbVgYCRSE(currentstorage);
                    // As in the other loops, only the first instance is recorded.
                    break;
                }
            }

            // The writer wraps the memory stream, and the array is taken inside the using blocks,
            // before either object is disposed.
            using (var stream = new MemoryStream())
            using (var streamWriter = new StreamWriter(stream))
            {
                machineInfo.dW6tNVwRe0(streamWriter);
                return stream.ToArray();
            }
        }
        /// <summary>
        /// Hashes the UTF-16LE bytes of inStr (Encoding.Unicode, so "A" becomes 0x41 0x00) with
        /// SHA-256 and hands the 32-byte digest to jDeTfYQc60 for its string form. If constructing
        /// SHA256CryptoServiceProvider throws, SHA256.Create supplies the algorithm instead. A null
        /// inStr makes GetBytes throw ArgumentNullException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Oq4ynAqSj4(string inStr)
        {
            byte[] bytes = System.Text.Encoding.Unicode.GetBytes(inStr);
            HashAlgorithm hash = null;
            try
            {
                hash = new SHA256CryptoServiceProvider();
            }
            catch
            {
                hash = SHA256.Create();
            }

            byte[] hashBytes = hash.ComputeHash(bytes);

            return jDeTfYQc60(hashBytes);
        }
        /// <summary>
        /// Same UTF-16LE SHA-256 hashing as Oq4ynAqSj4 with the same provider fallback, but returns
        /// the raw 32-byte digest.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] alZyNL6DFt(string inStr)
        {
            byte[] bytes = System.Text.Encoding.Unicode.GetBytes(inStr);
            HashAlgorithm hash = null;
            try
            {
                hash = new SHA256CryptoServiceProvider();
            }
            catch
            {
                hash = SHA256.Create();
            }

            return hash.ComputeHash(bytes);
        }
        /// <summary>
        /// Reverses the whole encoded byte array before hashing, which also swaps the two bytes of
        /// every character. For "AB", 41 00 42 00 becomes 00 42 00 41, so the digest differs from
        /// alZyNL6DFt for the same input.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] r9vyHlCYca(string inStr)
        {
            byte[] bytes = System.Text.Encoding.Unicode.GetBytes(inStr);
            Array.Reverse(bytes);
            HashAlgorithm hash = null;
            try
            {
                hash = new SHA256CryptoServiceProvider();
            }
            catch
            {
                hash = SHA256.Create();
            }

            return hash.ComputeHash(bytes);
        }

        /// <summary>
        /// Same hashing as alZyNL6DFt, returned as Base64. A 32-byte digest always encodes to 44
        /// characters ending in a single '=', since 32 mod 3 is 2.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string h1RymX3JR6(string inStr)
        {
            byte[] bytes = System.Text.Encoding.Unicode.GetBytes(inStr);
            HashAlgorithm hash = null;
            try
            {
                hash = new SHA256CryptoServiceProvider();
            }
            catch
            {
                hash = SHA256.Create();
            }

            byte[] hashBytes = hash.ComputeHash(bytes);
            return Convert.ToBase64String(hashBytes);
        }

        /// <summary>
        /// Takes the object from sH7TyH5oaY, converts it to bytes with
        /// DYRWV9FJT1NtOrJxQm3.c9L1DXIFZB and writes them to filePath. FileMode.Create replaces any
        /// existing file, so the file holds only this output.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void i6jyPWA7a1(String filePath)
        {
            {
                JQ4yb1FVoyHKXjOTwRh data = sH7TyH5oaY();
                byte[] binaryData = DYRWV9FJT1NtOrJxQm3.c9L1DXIFZB(data);
                FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite);
                fs.Write(binaryData, 0, binaryData.Length);
                fs.Close();
            }
        }

        /// <summary>
        /// Joins the values selected by the four flags, in fixed order TveyKmVTVS, dsyyAw5OXK,
        /// DddysaIqrl, hoMyXr8O9Y, with the separator from jaF3pdf1Vb(484714). A separator is added
        /// only when something is already present, so with only MAC and Processor set the result is
        /// dsyyAw5OXK() + separator + DddysaIqrl(), with no leading separator. All flags false
        /// returns "".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string NxJyLK5XP3(bool GSA, bool MAC, bool Processor, bool VOLUMESERIALNUMBER)
        {
            String machineName = "";
            if (GSA)
            {
                machineName = TveyKmVTVS();
            }
            if (MAC)
            {
                // The check is on total length, not on which flags ran. If an earlier part
                // returned "", the next part is appended without a separator.
                if (machineName.Length > 0)
                {
                    machineName += j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484714);
                }
                machineName += dsyyAw5OXK();
            }
            if (Processor)
            {
                if (machineName.Length > 0)
                {
                    machineName += j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484714);
                }
                machineName += DddysaIqrl();
            }
            if (VOLUMESERIALNUMBER)
            {
                if (machineName.Length > 0)
                {
                    machineName += j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484714);
                }
                machineName += hoMyXr8O9Y();
            }
            return machineName;
        }

        /// <summary>
        /// Same joining rules as NxJyLK5XP3, except that the first flag takes its value from
        /// VlbyhcSbVv instead of TveyKmVTVS.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static string VmOyb1JbGb(bool GSA, bool MAC, bool Processor, bool VOLUMESERIALNUMBER)
        {
            String machineName = "";
            if (GSA)
            {
                machineName = VlbyhcSbVv();
            }
            if (MAC)
            {
                if (machineName.Length > 0)
                {
                    machineName += j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484714);
                }
                machineName += dsyyAw5OXK();
            }
            if (Processor)
            {
                if (machineName.Length > 0)
                {
                    machineName += j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484714);
                }
                machineName += DddysaIqrl();
            }
            if (VOLUMESERIALNUMBER)
            {
                if (machineName.Length > 0)
                {
                    machineName += j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484714);
                }
                machineName += hoMyXr8O9Y();
            }
            return machineName;
        }

        /// <summary>
        /// Same joining rules, with different sources: TveyKmVTVS, FtVyCyrxjh, umKyz5WwPh, and
        /// VlbyhcSbVv for the last flag.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static string VNJy73oUrq(bool GSA, bool MAC, bool Processor, bool VOLUMESERIALNUMBER)
        {
            String machineName = "";
            if (GSA)
            {
                machineName = TveyKmVTVS();
            }
            if (MAC)
            {
                if (machineName.Length > 0)
                {
                    machineName += j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484714);
                }
                machineName += FtVyCyrxjh();
            }
            if (Processor)
            {
                if (machineName.Length > 0)
                {
                    machineName += j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484714);
                }
                machineName += umKyz5WwPh();
            }
            if (VOLUMESERIALNUMBER)
            {
                if (machineName.Length > 0)
                {
                    machineName += j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484714);
                }
                machineName += VlbyhcSbVv();
            }
            return machineName;
        }

        /// <summary>
        /// Identical to VNJy73oUrq except that the last flag appends T5RykUImOK instead of
        /// VlbyhcSbVv.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static string fCEyxC1jSZ(bool GSA, bool MAC, bool Processor, bool VOLUMESERIALNUMBER)
        {
            String machineName = "";
            if (GSA)
            {
                machineName = TveyKmVTVS();
            }
            if (MAC)
            {
                if (machineName.Length > 0)
                {
                    machineName += j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484714);
                }
                machineName += FtVyCyrxjh();
            }
            if (Processor)
            {
                if (machineName.Length > 0)
                {
                    machineName += j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484714);
                }
                machineName += umKyz5WwPh();
            }
            if (VOLUMESERIALNUMBER)
            {
                if (machineName.Length > 0)
                {
                    machineName += j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484714);
                }
                machineName += T5RykUImOK();
            }
            return machineName;
        }

        /// <summary>
        /// Builds a key in five sections. Each of the first four appends two bytes of a jEQ3JNRvc0
        /// digest, each formatted with the format string from jaF3pdf1Vb(484720), then the
        /// separator. A final section hashes everything so far and appends two more bytes with no
        /// trailing separator. Every index read is at most 15, so jEQ3JNRvc0 must return at least
        /// 16 bytes or the indexing throws.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static string D2vyjiBlxd(bool GSA, bool MAC, bool Processor, bool VOLUMESERIALNUMBER)
        {
            String keyH = "";
            // Sets a static on RSACryptoServiceProvider, so later RSA providers anywhere in the
            // process use the machine key store, not just this call.
            RSACryptoServiceProvider.UseMachineKeyStore = true;
            if (GSA)
            {
                // When the flag is set, the helper value is encoded as UTF-16LE, hashed, and bytes
                // 3 and 11 of the digest are kept.
                Byte[] a = j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jEQ3JNRvc0(System.Text.Encoding.Unicode.GetBytes(TveyKmVTVS()));
                keyH += a[3].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720));
                keyH += a[11].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720)) + j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484714);
            }
            else
            {
                // With GSA off, the key starts from a fixed string instead of hashed values, so
                // the later self-hashing sections still have input to work on.
                keyH = j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484728);
            }

            if (MAC)
            {
                Byte[] c = j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jEQ3JNRvc0(System.Text.Encoding.Unicode.GetBytes(FtVyCyrxjh()));
                keyH += c[3].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720));
                keyH += c[11].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720)) + j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484714);
            }
            else
            {
                // With a flag off, the section hashes the key built so far and takes other byte
                // positions (15 and 7 here). Every section therefore contributes the same shape of
                // text, and its value depends on all earlier sections. Reordering the sections
                // changes the result.
                Byte[] c = j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jEQ3JNRvc0(System.Text.Encoding.Unicode.GetBytes(keyH));
                keyH += c[15].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720));
                keyH += c[7].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720)) + j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484714);
            }


            if (Processor)
            {
                Byte[] b = j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jEQ3JNRvc0(System.Text.Encoding.Unicode.GetBytes(umKyz5WwPh()));
                keyH += b[3].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720));
                keyH += b[11].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720)) + j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484714);
            }
            else
            {
                // Processor off uses positions 2 and 14 of a digest of the current key.
                Byte[] b = j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jEQ3JNRvc0(System.Text.Encoding.Unicode.GetBytes(keyH));
                keyH += b[2].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720));
                keyH += b[14].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720)) + j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484714);
            }

            if (VOLUMESERIALNUMBER)
            {
                Byte[] d = j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jEQ3JNRvc0(System.Text.Encoding.Unicode.GetBytes(CR4yOwHy0a()));
                keyH += d[3].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720));
                keyH += d[11].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720)) + j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484714);
            }
            else
            {
                // Volume flag off uses positions 1 and 9 of a digest of the current key.
                Byte[] d = j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jEQ3JNRvc0(System.Text.Encoding.Unicode.GetBytes(keyH));
                keyH += d[1].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720));
                keyH += d[9].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720)) + j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484714);
            }

            // The closing pair, positions 1 and 9 of a digest over the whole accumulated key, is
            // appended on every call regardless of the flags. It has no separator after it, so the
            // key ends with digest text rather than the separator.
            Byte[] e = j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jEQ3JNRvc0(System.Text.Encoding.Unicode.GetBytes(keyH));
            keyH += e[1].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720));
            keyH += e[9].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720));


            return keyH;
        }

        /// <summary>
        /// Identical to D2vyjiBlxd section by section, including the UseMachineKeyStore setting and
        /// the self-hashing fallbacks. The only change is that the fourth section hashes NNJyqCnGkZ
        /// instead of CR4yOwHy0a, so the two builders differ only in that section and in the
        /// closing pair computed from it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static string sKoyei5iBU(bool GSA, bool MAC, bool Processor, bool VOLUMESERIALNUMBER)
        {
            String keyH = "";
            // Same process-wide store setting as in D2vyjiBlxd.
            RSACryptoServiceProvider.UseMachineKeyStore = true;
            if (GSA)
            {
                Byte[] a = j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jEQ3JNRvc0(System.Text.Encoding.Unicode.GetBytes(TveyKmVTVS()));
                keyH += a[3].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720));
                keyH += a[11].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720)) + j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484714);
            }
            else
            {
                keyH = j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484728);
            }

            if (MAC)
            {
                Byte[] c = j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jEQ3JNRvc0(System.Text.Encoding.Unicode.GetBytes(FtVyCyrxjh()));
                keyH += c[3].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720));
                keyH += c[11].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720)) + j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484714);
            }
            else
            {
                // As in D2vyjiBlxd, MAC off takes positions 15 and 7 of a digest of the key
                // accumulated so far.
                Byte[] c = j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jEQ3JNRvc0(System.Text.Encoding.Unicode.GetBytes(keyH));
                keyH += c[15].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720));
                keyH += c[7].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720)) + j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484714);
            }


            if (Processor)
            {
                Byte[] b = j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jEQ3JNRvc0(System.Text.Encoding.Unicode.GetBytes(umKyz5WwPh()));
                keyH += b[3].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720));
                keyH += b[11].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720)) + j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484714);
            }
            else
            {
                Byte[] b = j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jEQ3JNRvc0(System.Text.Encoding.Unicode.GetBytes(keyH));
                keyH += b[2].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720));
                keyH += b[14].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720)) + j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484714);
            }

            if (VOLUMESERIALNUMBER)
            {
                // The one line that differs from D2vyjiBlxd: the volume section reads NNJyqCnGkZ,
                // still keeping digest bytes 3 and 11.
                Byte[] d = j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jEQ3JNRvc0(System.Text.Encoding.Unicode.GetBytes(NNJyqCnGkZ()));
                keyH += d[3].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720));
                keyH += d[11].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720)) + j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484714);
            }
            else
            {
                Byte[] d = j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jEQ3JNRvc0(System.Text.Encoding.Unicode.GetBytes(keyH));
                keyH += d[1].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720));
                keyH += d[9].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720)) + j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484714);
            }

            // The closing pair covers every earlier section, so any change in the NNJyqCnGkZ value
            // also changes these last two bytes.
            Byte[] e = j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jEQ3JNRvc0(System.Text.Encoding.Unicode.GetBytes(keyH));
            keyH += e[1].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720));
            keyH += e[9].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720));


            return keyH;
        }



    }
}
