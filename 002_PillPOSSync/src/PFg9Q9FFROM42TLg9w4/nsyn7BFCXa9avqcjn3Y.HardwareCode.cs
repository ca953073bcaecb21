/*
 * Builds a machine-specific string from up to four system values, and reads those values through
 * Windows Management Instrumentation (WMI), caching each in static fields of the partial class.
 * hRPyuJ5CVE and AJ2y4g7yVO turn each chosen source into two formatted bytes of the array
 * jEQ3JNRvc0 returns for its UTF-16 text. A skipped source is replaced by two bytes derived from
 * the string built so far, so every flag setting gives four segments and a two-byte tail. Each
 * reader runs its query at most once per process: a flag is set before the work, and the result
 * stays in a paired field. The two builders differ only in the reader that feeds the fourth
 * segment.
 */
using System;
using System.Text;
using System.Management;
using System.Security.Permissions;
using System.Security.Cryptography;
using System.Collections;
using System.Runtime.CompilerServices;

namespace PFg9Q9FFROM42TLg9w4
{
    internal sealed partial class nsyn7BFCXa9avqcjn3Y
    {
        /// <summary>
        /// Output layout is four segments, each two formatted bytes plus the jaF3pdf1Vb(484714)
        /// separator, then two more formatted bytes with no separator. A source that is on
        /// contributes bytes 3 and 11 of its own digest. A source that is off contributes bytes of
        /// the digest of the prefix built so far. Turning a flag off therefore changes every later
        /// segment and the tail, not just its own segment. The fourth segment uses sVQy867xLn.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static String hRPyuJ5CVE(bool includeFirst, bool includeSecond, bool includeThird, bool includeFourth)
        {
            // Starts empty and is either appended to or, when the first source is off, overwritten
            // with a fixed prefix.
            String result = "";
            // This is a process-wide static setting that RSA providers created later in the
            // process also see, not only code in this method. It runs before any call to
            // jEQ3JNRvc0 on every path.
            RSACryptoServiceProvider.UseMachineKeyStore = true;
            if (includeFirst)
            {
                // Index 11 is read here and index 15 in the fallback branches, so jEQ3JNRvc0 must
                // return at least 16 bytes, or an IndexOutOfRangeException leaves this method.
                Byte[] firstHash = j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jEQ3JNRvc0(System.Text.Encoding.Unicode.GetBytes(TveyKmVTVS()));
                // Every byte in the output goes through ToString with the same format string,
                // jaF3pdf1Vb(484720), so all pairs share one text form.
                result += firstHash[3].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720));
                result = result + firstHash[11].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720))
                    + j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484714);
            }
            else
            {
                // With the first source off, no digest is taken for this segment; the fixed value
                // jaF3pdf1Vb(484728) becomes the prefix that the next fallback digest, if any, is
                // computed over.
                result = j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484728);
            }
            if (includeSecond)
            {
                Byte[] secondHash = j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jEQ3JNRvc0(System.Text.Encoding.Unicode.GetBytes(FtVyCyrxjh()));
                result += secondHash[3].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720));
                result = result + secondHash[11].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720))
                    + j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484714);
            }
            else
            {
                // Hashes the string built so far instead of a system value, and takes bytes 15 and
                // 7 rather than 3 and 11. With includeFirst true and includeSecond false, this
                // segment comes from the UTF-16 bytes of the first segment together with its
                // separator.
                Byte[] secondFallbackHash = j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jEQ3JNRvc0(System.Text.Encoding.Unicode.GetBytes(result));
                result += secondFallbackHash[15].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720));
                result = result + secondFallbackHash[7].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720))
                    + j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484714);
            }
            if (includeThird)
            {
                // The third source is read through umKyz5WwPh, whose result is hashed the same way
                // as the first two.
                Byte[] thirdHash = j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jEQ3JNRvc0(System.Text.Encoding.Unicode.GetBytes(umKyz5WwPh()));
                result += thirdHash[3].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720));
                result = result + thirdHash[11].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720))
                    + j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484714);
            }
            else
            {
                // The fallback here uses bytes 2 and 14 of the prefix digest, a different pair
                // from the second-segment fallback. When both sources are off, the two segments
                // therefore differ even though each is drawn from a running prefix.
                Byte[] thirdFallbackHash = j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jEQ3JNRvc0(System.Text.Encoding.Unicode.GetBytes(result));
                result += thirdFallbackHash[2].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720));
                result = result + thirdFallbackHash[14].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720))
                    + j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484714);
            }
            if (includeFourth)
            {
                // sVQy867xLn returns a cached serial string, possibly empty, and the digest of
                // that text still yields two bytes, so an empty serial gives a fixed segment
                // rather than an error.
                Byte[] fourthHash = j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jEQ3JNRvc0(System.Text.Encoding.Unicode.GetBytes(sVQy867xLn()));
                result += fourthHash[3].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720));
                result = result + fourthHash[11].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720))
                    + j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484714);
            }
            else
            {
                // Uses bytes 1 and 9 of the prefix digest, the same indexes as the final tail
                // below, but taken over a shorter prefix.
                Byte[] fourthFallbackHash = j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jEQ3JNRvc0(System.Text.Encoding.Unicode.GetBytes(result));
                result += fourthFallbackHash[1].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720));
                result = result + fourthFallbackHash[9].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720))
                    + j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484714);
            }
            // The tail is a digest of the whole string so far, so any change in any segment or
            // flag shows up in the last two byte pairs.
            Byte[] finalHash = j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jEQ3JNRvc0(System.Text.Encoding.Unicode.GetBytes(result));
            // Unlike the segments, the two tail bytes get no separator. The result ends with
            // exactly two formatted bytes after the fourth separator.
            result += finalHash[1].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720));
            result += finalHash[9].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720));
            return result;
        }

        /// <summary>
        /// Same construction and byte indexes as hRPyuJ5CVE, except that the fourth segment reads
        /// OHRywrH49j. With includeFourth false the two methods return the same string for the same
        /// flags, because every other step is identical. With it true, they can differ.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static String AJ2y4g7yVO(bool includeFirst, bool includeSecond, bool includeThird, bool includeFourth)
        {
            String result = "";
            RSACryptoServiceProvider.UseMachineKeyStore = true;
            if (includeFirst)
            {
                Byte[] firstHash = j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jEQ3JNRvc0(System.Text.Encoding.Unicode.GetBytes(TveyKmVTVS()));
                result += firstHash[3].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720));
                result = result + firstHash[11].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720))
                    + j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484714);
            }
            else
            {
                result = j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484728);
            }
            if (includeSecond)
            {
                Byte[] secondHash = j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jEQ3JNRvc0(
                    System.Text.Encoding.Unicode.GetBytes(FtVyCyrxjh()));
                result += secondHash[3].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720));
                result = result + secondHash[11].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720))
                    + j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484714);
            }
            else
            {
                Byte[] secondFallbackHash = j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jEQ3JNRvc0(
                    System.Text.Encoding.Unicode.GetBytes(result));
                result += secondFallbackHash[15].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720));
                result = result + secondFallbackHash[7].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720))
                    + j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484714);
            }
            if (includeThird)
            {
                Byte[] thirdHash = j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jEQ3JNRvc0(System.Text.Encoding.Unicode.GetBytes(umKyz5WwPh()));
                result += thirdHash[3].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720));
                result = result + thirdHash[11].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720))
                    + j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484714);
            }
            else
            {
                Byte[] thirdFallbackHash = j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jEQ3JNRvc0(System.Text.Encoding.Unicode.GetBytes(result));
                result += thirdFallbackHash[2].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720));
                result = result + thirdFallbackHash[14].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720))
                    + j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484714);
            }
            if (includeFourth)
            {
                // OHRywrH49j applies extra description filters before choosing a serial, so this
                // segment can match or differ from the one hRPyuJ5CVE builds from sVQy867xLn.
                Byte[] fourthHash = j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jEQ3JNRvc0(System.Text.Encoding.Unicode.GetBytes(OHRywrH49j()));
                result += fourthHash[3].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720));
                result = result + fourthHash[11].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720))
                    + j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484714);
            }
            else
            {
                Byte[] fourthFallbackHash = j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jEQ3JNRvc0(System.Text.Encoding.Unicode.GetBytes(result));
                result += fourthFallbackHash[1].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720));
                result = result + fourthFallbackHash[9].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720))
                    + j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484714);
            }
            Byte[] finalHash = j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jEQ3JNRvc0(System.Text.Encoding.Unicode.GetBytes(result));
            result += finalHash[1].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720));
            result += finalHash[9].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484720));
            return result;
        }

        /// <summary>
        /// Returns the last backslash-separated part of a property read from the first acceptable
        /// instance of the WMI class jaF3pdf1Vb(484742). The result is computed once and kept in
        /// ElYT2oUPd2.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static String T5RykUImOK()
        {
            // uM0TgW7MGO guards the cache: once set, later calls skip the query and return
            // ElYT2oUPd2 as stored.
            if (uM0TgW7MGO == false)
            {
                // The flag is set before the try, so a failed query is not retried; the catch
                // below stores an empty string that every later call returns.
                uM0TgW7MGO = true;
                try
                {
                    string value = string.Empty;
                    ManagementClass managementClass = new ManagementClass(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484742));
                    ManagementObjectCollection instances = managementClass.GetInstances();
                    // Instances are tried in enumeration order until one yields a non-empty value.
                    // A value rejected by any filter is cleared to empty so the loop moves on.
                    foreach (ManagementObject instance in instances)
                    {
                        // An exception from any one instance is swallowed, and the loop simply
                        // continues with the next instance.
                        try
                        {
                            // The value == string.Empty test is true on every pass that reaches
                            // here, because a non-empty value breaks out of the loop below.
                            if (value == string.Empty && instance.Properties[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484776)] != null
                                && instance.Properties[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484776)].Value != null)
                            {
                                value = instance.Properties[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484776)].Value.ToString();
                                // First filter: a value containing the substring
                                // jaF3pdf1Vb(484802) is rejected.
                                if (value.Length > 0 && value.IndexOf(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484802)) >= 0)
                                {
                                    value = "";
                                }
                                // Second filter: the instance is rejected when the upper-cased
                                // property jaF3pdf1Vb(484820) contains jaF3pdf1Vb(484842). The
                                // comparison is upper-cased on one side only, so the search text
                                // must itself be in upper case to match.
                                if (instance.Properties[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484820)] != null
                                    && instance.Properties[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484820)].Value != null
                                    && instance.Properties[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484820)].Value.ToString().ToUpper().IndexOf(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484842)) >= 0)
                                {
                                    value = "";
                                }
                                // Third filter: the instance is rejected when property
                                // jaF3pdf1Vb(484864) equals either of two fixed strings exactly. A
                                // missing or null property passes this filter.
                                if (instance.Properties[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484864)] != null && instance.Properties[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484864)].Value != null)
                                {
                                    if (instance.Properties[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484864)].Value.ToString() == j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484894))
                                    {
                                        value = "";
                                    }
                                    if (instance.Properties[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484864)].Value.ToString() == j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484904))
                                    {
                                        value = "";
                                    }
                                }
                                if (value.Length == 0)
                                {
                                    value = string.Empty;
                                }
                                else
                                {
                                    // Stops at the first instance that survives all filters, so
                                    // later instances are never read.
                                    break;
                                }
                            }
                        }
                        catch
                        { }
                    }
                    if (value == string.Empty)
                    {
                        value = @"";
                    }
                    // When no instance qualifies, the cached value is empty and the split below is
                    // skipped.
                    ElYT2oUPd2 = value;
                    if (ElYT2oUPd2.Length > 0)
                    {
                        // Keeps only the text after the last backslash. "A\B\C" becomes "C", and a
                        // value with no backslash is kept whole.
                        string[] parts = ElYT2oUPd2.Split(new char[] { '\\' });
                        ElYT2oUPd2 = parts[parts.Length - 1];
                    }
                }
                catch
                {
                    // Any failure outside the per-instance loop, such as the class query itself,
                    // caches an empty string.
                    ElYT2oUPd2 = "";
                }
            }
            return ElYT2oUPd2;
        }

        /// <summary>
        /// Same search and post-processing as T5RykUImOK, but without the jaF3pdf1Vb(484820)
        /// filter, and cached separately in IyoTMfLxOZ under gGKTdeCa7x. The two can return
        /// different values on the same machine when that filter would reject an instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static String CR4yOwHy0a()
        {
            if (gGKTdeCa7x == false)
            {
                gGKTdeCa7x = true;
                try
                {
                    string value = string.Empty;
                    ManagementClass managementClass = new ManagementClass(
                        j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484742));
                    ManagementObjectCollection instances = managementClass.GetInstances();
                    foreach (ManagementObject instance in instances)
                    {
                        try
                        {
                            if (value == string.Empty 
                                && instance.Properties[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484776)] 
                                != null && instance.Properties[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484776)].Value != null)
                            {
                                value = instance.Properties[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484776)].Value.ToString();
                                if (value.Length > 0 && value.IndexOf(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484802)) >= 0)
                                {
                                    value = "";
                                }
                                if (instance.Properties[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484864)] != null 
                                    && instance.Properties[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484864)].Value != null)
                                {
                                    if (instance.Properties[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484864)].Value.ToString() 
                                        == j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484894))
                                    {
                                        value = "";
                                    }
                                    if (instance.Properties[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484864)].Value.ToString() == j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484904))
                                    {
                                        value = "";
                                    }
                                }
                                if (value.Length == 0)
                                {
                                    value = string.Empty;
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                        catch
                        { }
                    }
                    if (value == string.Empty)
                    {
                        value = @"";
                    }
                    IyoTMfLxOZ = value;
                    if (IyoTMfLxOZ.Length > 0)
                    {
                        // As in T5RykUImOK, only the last backslash-separated part is kept.
                        string[] parts = IyoTMfLxOZ.Split(new char[] { '\\' });
                        IyoTMfLxOZ = parts[parts.Length - 1];
                    }
                }
                catch
                {
                    IyoTMfLxOZ = "";
                }
            }
            return IyoTMfLxOZ;
        }

        /// <summary>
        /// Finds a serial string in two passes over WMI queries and caches it in SBaT9bJgAL under
        /// MnkTWSaLNV. The first pass can return a serial directly from the query
        /// jaF3pdf1Vb(484916). Otherwise it collects keys that the second pass looks up in query
        /// jaF3pdf1Vb(485060).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static String sVQy867xLn()
        {
            // After the first call, the cached field is returned as it stands, without querying
            // again.
            if (MnkTWSaLNV == true)
            {
                return SBaT9bJgAL;
            }
            // The flag is set before any query, so the search runs once even when it throws or
            // finds nothing.
            MnkTWSaLNV = true;
            try
            {
                ArrayList candidates = new ArrayList();
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484916));
                foreach (ManagementObject item in searcher.Get())
                {
                    // A row is considered only if its key property jaF3pdf1Vb(484978) and property
                    // jaF3pdf1Vb(484864) are both present, and the latter equals neither of the
                    // two fixed strings.
                    if (item[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484978)] != null
                        && item[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484864)] != null
                        && item[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484864)].ToString() != j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484894)
                        && item[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484864)].ToString() != j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484904))
                    {
                        bool include = true;
                        // An exact match of jaF3pdf1Vb(484820) against jaF3pdf1Vb(484998) removes
                        // the row. Rows with that property missing stay in.
                        if (item[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484820)] != null
                            && item[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484820)].ToString() == j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484998))
                        {
                            include = false;
                        }
                        if (include)
                        {
                            if (item[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(485032)] != null)
                            {
                                object serial = item[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(485032)];
                                // A serial is accepted only if it is non-blank after trimming and
                                // does not start with the character of code 31. Otherwise the
                                // row's key goes to the candidate list for the second pass.
                                if (serial != null && serial.ToString().Trim() != string.Empty && serial.ToString()[0] != Convert.ToChar(31))
                                {
                                    SBaT9bJgAL = serial.ToString().Trim();
                                    // The first acceptable serial in query order wins, and the
                                    // second query is never run.
                                    return SBaT9bJgAL;
                                }
                            }
                            // Candidates keep the order of the first query, which decides which
                            // second-pass match is returned.
                            candidates.Add(item[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484978)].ToString());
                        }
                    }
                }
                searcher = new ManagementObjectSearcher(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(485060));
                ManagementObjectCollection details = searcher.Get();
                // For each candidate in turn, scans every row of the second query for one whose
                // jaF3pdf1Vb(485130) equals the key exactly, with case and spacing as returned.
                foreach (string candidate in candidates)
                {
                    foreach (ManagementObject detail in details)
                    {
                        if (detail[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(485130)] != null)
                        {
                            string key = detail[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(485130)].ToString();
                            if (key == candidate)
                            {
                                if (detail[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(485032)] != null)
                                {
                                    object serial = detail[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(485032)];
                                    // An unusable serial on the matching row ends the scan for
                                    // this candidate only, so the next candidate is then tried.
                                    // Unlike the first pass, this test does not trim first: a
                                    // whitespace-only serial passes and becomes empty after Trim.
                                    if (serial == null || serial.ToString() == string.Empty || serial.ToString()[0] == Convert.ToChar(31))
                                    {
                                        break;
                                    }
                                    // Trims, then removes every occurrence of jaF3pdf1Vb(321536)
                                    // before caching, a step the first-pass return does not take.
                                    SBaT9bJgAL = serial.ToString().Trim().Replace(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(321536), "");
                                    return SBaT9bJgAL;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                // An exception from either query or any row stops the whole search and caches an
                // empty string.
                SBaT9bJgAL = "";
            }
            return "";
        }

        /// <summary>
        /// Same two-pass serial search as sVQy867xLn, cached in gqiTlEE1A4 under hX2TE695c2. In
        /// addition, it drops rows whose upper-cased jaF3pdf1Vb(484820) contains either
        /// jaF3pdf1Vb(485140) or jaF3pdf1Vb(485164).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static String OHRywrH49j()
        {
            if (hX2TE695c2 == true)
            {
                return gqiTlEE1A4;
            }
            hX2TE695c2 = true;
            try
            {
                ArrayList candidates = new ArrayList();
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484916));
                foreach (ManagementObject item in searcher.Get())
                {
                    if (item[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484978)] 
                        != null && item[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484864)] != null 
                        && item[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484864)].ToString() != j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484894)
                        && item[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484864)].ToString() != j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484904))
                    {
                        bool include = true;
                        if (item[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484820)] 
                            != null && item[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484820)].ToString() == j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484998))
                        {
                            include = false;
                        }
                        // This filter runs only for rows still included and with the property
                        // present. A row with no description is never dropped by it.
                        if (include && item[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484820)] != null)
                        {
                            string description = item[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484820)].ToString().ToUpper();
                            // Either substring alone is enough to exclude the row, and excluded
                            // rows add no candidate, so they cannot be picked in the second pass
                            // either.
                            if (description.IndexOf(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(485140)) >= 0 
                                || description.IndexOf(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(485164)) >= 0)
                            {
                                include = false;
                            }
                        }
                        if (include)
                        {
                            if (item[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(485032)] != null)
                            {
                                object serial = item[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(485032)];
                                if (serial != null && serial.ToString().Trim() 
                                    != string.Empty && serial.ToString()[0] != Convert.ToChar(31))
                                {
                                    gqiTlEE1A4 = serial.ToString().Trim();
                                    return gqiTlEE1A4;
                                }
                            }
                            // Rows whose own serial is unusable still add their key, so the second
                            // query can supply a serial for them.
                            candidates.Add(item[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484978)].ToString());
                        }
                    }
                }
                searcher = new ManagementObjectSearcher(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(485060));
                ManagementObjectCollection details = searcher.Get();
                foreach (string candidate in candidates)
                {
                    foreach (ManagementObject detail in details)
                    {
                        if (detail[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(485130)] != null)
                        {
                            string key = detail[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(485130)].ToString();
                            if (key == candidate)
                            {
                                if (detail[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(485032)] != null)
                                {
                                    object serial = detail[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(485032)];
                                    if (serial == null || serial.ToString() == string.Empty 
                                        || serial.ToString()[0] == Convert.ToChar(31))
                                    {
                                        break;
                                    }
                                    // As in sVQy867xLn, the second-pass serial is trimmed and
                                    // stripped of jaF3pdf1Vb(321536) before it is cached.
                                    gqiTlEE1A4 = serial.ToString().Trim().Replace(
                                        j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(321536), "");
                                    return gqiTlEE1A4;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                gqiTlEE1A4 = "";
            }
            return "";
        }
        /// <summary>
        /// Caches the result of sMqNTJFekVUKCFZCLYI.du8IuqK54h in XlJT0SQOwh under xuZTDsqs09. The
        /// call is made at most once per process.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static String VlbyhcSbVv()
        {
            if (xuZTDsqs09 == false)
            {
                xuZTDsqs09 = true;
                try
                {
                    XlJT0SQOwh = nsyn7BFCXa9avqcjn3Y.sMqNTJFekVUKCFZCLYI.du8IuqK54h();
                }
                catch
                {
                    // If the call throws, the fixed string jaF3pdf1Vb(485186) is cached instead
                    // and returned on every later call.
                    XlJT0SQOwh = j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(485186);
                }
            }
            return XlJT0SQOwh;
        }


        /// <summary>
        /// Looks up a serial only through the second query: it keeps every row of
        /// jaF3pdf1Vb(484916) that passes the key and jaF3pdf1Vb(484864) checks, with no
        /// description filters and no direct serial from the first query. The result is cached in
        /// FvmTJTjr3F under rjUTo79r1E.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static String NNJyqCnGkZ()
        {
            if (rjUTo79r1E == true)
            {
                return FvmTJTjr3F;
            }
            rjUTo79r1E = true;
            try
            {
                ArrayList candidates = new ArrayList();
                ManagementObjectCollection items = new ManagementObjectSearcher(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484916)).Get();
                foreach (ManagementObject item in items)
                {
                    if (item[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484978)] != null
                        && item[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484864)] != null
                        && item[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484864)].ToString() != j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484894)
                        && item[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484864)].ToString() != j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484904))
                    {
                        // Every row passing the presence and exclusion checks becomes a candidate,
                        // in query order, whatever its own serial holds.
                        candidates.Add(item[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(484978)].ToString());
                    }
                }
                items = new ManagementObjectSearcher(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(485060)).Get();
                // The first candidate whose matching row has a usable serial decides the result. A
                // matching row with an unusable serial ends the scan for that candidate only.
                foreach (string candidate in candidates)
                {
                    foreach (ManagementObject detail in items)
                    {
                        if (detail[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(485130)] != null)
                        {
                            string key = detail[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(485130)].ToString();
                            if (key == candidate)
                            {
                                if (detail[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(485032)] != null)
                                {
                                    object serial = detail[j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(485032)];
                                    if (serial == null || serial.ToString() == string.Empty || serial.ToString()[0] == Convert.ToChar(31))
                                    {
                                        break;
                                    }
                                    // The serial is trimmed but, unlike the other two serial
                                    // readers, nothing is removed from it, so the same device can
                                    // give a different string here.
                                    FvmTJTjr3F = serial.ToString().Trim();
                                    return FvmTJTjr3F;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                // Any exception during either query caches an empty string, and the flag set above
                // keeps later calls from retrying.
                FvmTJTjr3F = "";
            }
            return "";
        }
    }
}
