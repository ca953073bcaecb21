/*
 * Reads license data into the fields of the nested DYRWV9FJT1NtOrJxQm3 instance, and declares the
 * interop structs that sit beside it. Each byte-array or file entry point copies the bytes into a
 * MemoryStream and runs it through a8uyJX0hSO with true. It then wraps the returned bytes in a
 * JQ4yb1FVoyHKXjOTwRh document and passes that document to oAx1nri1cw or to
 * ApplyLicenseProperties. ApplyLicenseProperties takes one node and parses its string values one
 * at a time, falling back to a per-field default when a value is missing or cannot be parsed.
 * LoadLicense with signed set first checks a payload against a signature and only then recurses
 * with signed false. A failed check, or in the try variants any exception, leaves afUGPV1FXc
 * replaced by a fresh toxhNaFrRsXBTUw5HKf.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.IO;
using Pill.Sync;
using Newtonsoft.Json;

namespace PFg9Q9FFROM42TLg9w4
{
    internal sealed partial class nsyn7BFCXa9avqcjn3Y
    {
        internal sealed partial class DYRWV9FJT1NtOrJxQm3
        {
            /// <summary>
            /// Picks one child node via It3tLEAQCn and vBQVlrWpg6, then fills fields from values
            /// read by SoXV3cD60j. Most fields have their own try block, so a bad value spoils only
            /// that field. Defaults differ per field, so a missing value does not always mean
            /// false. Fields are set in order, so an exception escaping partway leaves the earlier
            /// ones already updated.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void ApplyLicenseProperties(JQ4yb1FVoyHKXjOTwRh document)
            {
                dCKnLtFIkHA54I6v2PI node = document.It3tLEAQCn().vBQVlrWpg6(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(496182));
                try
                {
                    // Needs a non-empty value. An empty or missing value leaves t6aQc1e2bS as it
                    // was rather than resetting it. An unparsable value sets it false. bool.Parse
                    // accepts only true or false, case-insensitive, with surrounding whitespace
                    // allowed.
                    if (node.SoXV3cD60j(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(494180)) != null && node.SoXV3cD60j(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(494180)).Length > 0)
                    {
                        t6aQc1e2bS = bool.Parse(node.SoXV3cD60j(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(494180)));
                    }
                }
                catch
                {
                    t6aQc1e2bS = false;
                }

                try
                {
                    if (node.SoXV3cD60j(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(494222)) != null)
                    {
                        // The value is read by position: characters 0–3 are the year, 4–5 the
                        // month and 6–7 the day, and anything after the eighth character is
                        // ignored.
                        string year = node.SoXV3cD60j(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(494222)).Substring(0, 4);
                        string month = node.SoXV3cD60j(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(494222)).Substring(4, 2);
                        string day = node.SoXV3cD60j(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(494222)).Substring(6, 2);
                        // A value shorter than eight characters, a non-digit or an impossible part
                        // such as month 13 throws, and the empty catch then leaves IDZQ6gZ3Mb at
                        // its previous value.
                        IDZQ6gZ3Mb = new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day));
                    }
                }
                catch
                {

                }

                // This step is not in a try block, so an exception from the lookup or from
                // r2LtUXrtXB leaves the method, and every field below keeps its old value.
                afUGPV1FXc.r2LtUXrtXB(node.SoXV3cD60j(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(493024)));
                try
                {
                    // A missing value gives false here. The same pattern below defaults
                    // APpGsEDs8H, SqVQpIWmys, S9LQWZdmJy and FwWQ0l8VE1 to false, but JV0GzEqg8Y,
                    // on7QUx5bhq, gp2QRRpVld and BGjQljbPJV to true.
                    if (node.SoXV3cD60j(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(495234)) != null)
                    {
                        EhMQDYhSQK = bool.Parse(node.SoXV3cD60j(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(495234)));
                    }
                    else
                    {
                        EhMQDYhSQK = false;
                    }
                }
                catch
                {
                    EhMQDYhSQK = false;
                }

                try
                {
                    if (node.SoXV3cD60j(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(494024)) != null)
                    {
                        APpGsEDs8H = bool.Parse(node.SoXV3cD60j(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(494024)));
                    }
                    else
                    {
                        APpGsEDs8H = false;
                    }
                }
                catch
                {
                    APpGsEDs8H = false;
                }

                try
                {
                    if (node.SoXV3cD60j(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(494062)) != null)
                    {
                        JV0GzEqg8Y = bool.Parse(node.SoXV3cD60j(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(494062)));
                    }
                    else
                    {
                        JV0GzEqg8Y = true;
                    }
                }
                catch
                {
                    JV0GzEqg8Y = true;
                }

                try
                {
                    if (node.SoXV3cD60j(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(494100)) != null)
                    {
                        on7QUx5bhq = bool.Parse(node.SoXV3cD60j(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(494100)));
                    }
                    else
                    {
                        on7QUx5bhq = true;
                    }
                }
                catch
                {
                    on7QUx5bhq = true;
                }

                try
                {
                    if (node.SoXV3cD60j(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(494142)) != null)
                    {
                        gp2QRRpVld = bool.Parse(node.SoXV3cD60j(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(494142)));
                    }
                    else
                    {
                        gp2QRRpVld = true;
                    }
                }
                catch
                {
                    gp2QRRpVld = true;
                }

                try
                {
                    if (node.SoXV3cD60j(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(495284)) != null)
                    {
                        SqVQpIWmys = bool.Parse(node.SoXV3cD60j(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(495284)));
                    }
                    else
                    {
                        SqVQpIWmys = false;
                    }
                }
                catch
                {
                    SqVQpIWmys = false;
                }

                try
                {
                    if (node.SoXV3cD60j(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(495338)) != null)
                    {
                        // Enum.Parse matches member names case-sensitively, and it also accepts a
                        // numeric string even when no member has that value. Any other text, and a
                        // missing value, gives Trial_Days.
                        UqKQSBoqLi = (joaXm8fI2kiUwysy7X.TrialLimitKind)Enum.Parse(typeof(joaXm8fI2kiUwysy7X.TrialLimitKind), node.SoXV3cD60j(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(495338)));
                    }
                    else
                    {
                        UqKQSBoqLi = joaXm8fI2kiUwysy7X.TrialLimitKind.Trial_Days;
                    }
                }
                catch
                {
                    UqKQSBoqLi = joaXm8fI2kiUwysy7X.TrialLimitKind.Trial_Days;
                }

                try
                {
                    if (node.SoXV3cD60j(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(495388)) != null)
                    {
                        // Convert.ToInt32 parses a decimal string. Text that is not a number, or
                        // that overflows int, is caught and gives 1, the same as a missing value.
                        jFCQnKFhaf = Convert.ToInt32(node.SoXV3cD60j(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(495388)));
                    }
                    else
                    {
                        jFCQnKFhaf = 1;
                    }
                }
                catch
                {
                    jFCQnKFhaf = 1;
                }

                try
                {
                    if (node.SoXV3cD60j(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(495020)) != null)
                    {
                        S9LQWZdmJy = bool.Parse(node.SoXV3cD60j(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(495020)));
                    }
                    else
                    {
                        S9LQWZdmJy = false;
                    }
                }
                catch
                {
                    S9LQWZdmJy = false;
                }

                try
                {
                    if (node.SoXV3cD60j(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(495082)) != null)
                    {
                        BGjQljbPJV = bool.Parse(node.SoXV3cD60j(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(495082)));
                    }
                    else
                    {
                        BGjQljbPJV = true;
                    }
                }
                catch
                {
                    BGjQljbPJV = true;
                }

                // Chooses where AqUQEdCqvn comes from: with BGjQljbPJV false it is Base64-decoded
                // from the node, otherwise it comes from LXZtvAKn2U on a new toxhNaFrRsXBTUw5HKf.
                // This step is not guarded, so a null value (Convert.FromBase64String throws
                // ArgumentNullException) or bad Base64 ends the method before the fields below are
                // set.
                if (BGjQljbPJV == false)
                {
                    AqUQEdCqvn = Convert.FromBase64String(node.SoXV3cD60j(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(496218)));
                }
                else
                {
                    AqUQEdCqvn = (new toxhNaFrRsXBTUw5HKf()).LXZtvAKn2U();
                }

                try
                {
                    if (node.SoXV3cD60j(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(495154)) != null)
                    {
                        FwWQ0l8VE1 = bool.Parse(node.SoXV3cD60j(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(495154)));
                    }
                    else
                    {
                        FwWQ0l8VE1 = false;
                    }
                }
                catch
                {
                    FwWQ0l8VE1 = false;
                }

                try
                {
                    if (node.SoXV3cD60j(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(494710)) != null)
                    {
                        VRbQt6yuZj = Convert.ToInt32(node.SoXV3cD60j(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(494710)));
                    }
                    else
                    {
                        VRbQt6yuZj = 1;
                    }
                }
                catch
                {
                    VRbQt6yuZj = 1;
                }

                try
                {
                    if (node.SoXV3cD60j(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(494758)) != null)
                    {
                        KXGQfyS4Nr = Convert.ToInt32(node.SoXV3cD60j(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(494758)));
                    }
                    else
                    {
                        KXGQfyS4Nr = 5;
                    }
                }
                catch
                {
                    KXGQfyS4Nr = 5;
                }

                try
                {
                    // A null value is stored as is; the empty-string fallback applies only when
                    // the lookup itself throws.
                    ktoQonG1Pa = node.SoXV3cD60j(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(496138));
                }
                catch
                {
                    ktoQonG1Pa = "";
                }
                try
                {
                    // Cleared first, so a missing or malformed value leaves DQlQJqOhgn null
                    // instead of holding an earlier document.
                    DQlQJqOhgn = null;

                    if (node.SoXV3cD60j(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(496266)) != null)
                    {
                        string encoded = node.SoXV3cD60j(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(496266));
                        // Each byte is written as three decimal digits, so "012200" becomes bytes
                        // 12 and 200. Integer division drops one or two trailing characters. A
                        // group above 255 or containing non-digits makes Convert.ToByte throw, and
                        // the catch then leaves DQlQJqOhgn null.
                        byte[] bytes = new byte[encoded.Length / 3];
                        for (int index = 0; index < bytes.Length; index++)
                        {
                            string digits = encoded.Substring(index * 3, 3);
                            bytes[index] = Convert.ToByte(digits);
                        }
                        MemoryStream stream = new MemoryStream();
                        stream.Write(bytes, 0, bytes.Length);
                        // The stream is rewound after writing so the document constructor reads
                        // from the first byte.
                        stream.Position = 0;
                        DQlQJqOhgn = new JQ4yb1FVoyHKXjOTwRh(stream);
                    }
                }
                catch { }

                try
                {
                    // Cleared before parsing, so if parsing fails partway the collection holds
                    // only the pairs added so far. The value is split on '|' into alternating key
                    // and value. With five parts the loop runs twice, and the fifth part, having
                    // no partner, is skipped.
                    EIgQNVnyGy.Clear();
                    string pairsText = node.SoXV3cD60j(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(493220));
                    string[] parts = pairsText.Split('|');
                    for (int i = 0; i < parts.Length / 2; i++)
                    {
                        // Key and value go through the same two substitutions in the same order
                        // before the pair is added.
                        EIgQNVnyGy.Add(parts[i * 2].Replace(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(493188), j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(8726)).
                            Replace(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(493204), j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(486312)),
                            parts[i * 2 + 1].Replace(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(493188), j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(8726)).
                            Replace(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(493204), j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(486312)));
                    }
                }
                catch { }
            }

            /// <summary>
            /// Decodes the bytes and hands the resulting document to oAx1nri1cw. Unlike
            /// ImportEncryptedFile, no oUH1pdsrSj pass follows.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void ImportEncrypted(byte[] data)
            {
                // After Write the stream's position is at its end, and a8uyJX0hSO receives it in
                // that state.
                MemoryStream input = new MemoryStream();
                input.Write(data, 0, data.Length);

                nsyn7BFCXa9avqcjn3Y decoder = new nsyn7BFCXa9avqcjn3Y();
                byte[] decoded = decoder.a8uyJX0hSO(input, true);
                // The capacity is preset to the decoded length. Position is reset after writing
                // because the document constructor is given the stream as it stands.
                MemoryStream decodedStream = new MemoryStream(decoded.Length);
                decodedStream.Position = 0;
                decodedStream.Write(decoded, 0, decoded.Length);
                decodedStream.Position = 0;

                JQ4yb1FVoyHKXjOTwRh document = new JQ4yb1FVoyHKXjOTwRh(decodedStream);
                // Closing here depends on the constructor having already read everything it needs
                // from the stream.
                decodedStream.Close();
                oAx1nri1cw(document);
            }

            /// <summary>
            /// Takes the same decoding path as ImportEncrypted after reading the whole file into
            /// memory, then rewrites six fields through oUH1pdsrSj using the file path.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void ImportEncryptedFile(string path)//From-LICENSE-FILE
            {
                FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read);
                file.Position = 0;
                byte[] content = new byte[file.Length];
                file.Read(content, 0, content.Length);
                file.Close();
                byte[] data = content;
                MemoryStream input = new MemoryStream();
                input.Write(data, 0, data.Length);

                nsyn7BFCXa9avqcjn3Y decoder = new nsyn7BFCXa9avqcjn3Y();
                byte[] decoded = decoder.a8uyJX0hSO(input, true);
                MemoryStream decodedStream = new MemoryStream(decoded.Length);
                decodedStream.Position = 0;
                decodedStream.Write(decoded, 0, decoded.Length);
                decodedStream.Position = 0;

                JQ4yb1FVoyHKXjOTwRh document = new JQ4yb1FVoyHKXjOTwRh(decodedStream);
                decodedStream.Close();
                oAx1nri1cw(document);

                // Only fields with content are passed to oUH1pdsrSj along with the path.
                // uW81K3jDNj, q861XhrC2Y and eExGDZhTp6 are tested and passed trimmed, so a
                // whitespace-only value is left untouched. The other three are passed as they are.
                // Length is read directly, so these fields must be non-null after oAx1nri1cw.
                if (kKyGx3YfyD.Length > 0)
                    kKyGx3YfyD = oUH1pdsrSj(path, kKyGx3YfyD);
                if (Wvr1q8luH2.Length > 0)
                    Wvr1q8luH2 = oUH1pdsrSj(path, Wvr1q8luH2);
                if (uW81K3jDNj.Trim().Length > 0)
                    uW81K3jDNj = oUH1pdsrSj(path, uW81K3jDNj.Trim());
                if (q861XhrC2Y.Trim().Length > 0)
                    q861XhrC2Y = oUH1pdsrSj(path, q861XhrC2Y.Trim());
                if (eExGDZhTp6.Trim().Length > 0)
                    eExGDZhTp6 = oUH1pdsrSj(path, eExGDZhTp6.Trim());

                if (QxcGoLJwIr.Length > 0)
                    QxcGoLJwIr = oUH1pdsrSj(path, QxcGoLJwIr);
            }

            /// <summary>
            /// Behaves like ImportEncrypted. Both locals refer to the caller's array, which is only
            /// read.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void ImportEncryptedBuffer(byte[] data)
            {
                byte[] buffer = data;
                byte[] content = buffer;
                MemoryStream input = new MemoryStream();
                input.Write(content, 0, content.Length);

                nsyn7BFCXa9avqcjn3Y decoder = new nsyn7BFCXa9avqcjn3Y();
                byte[] decoded = decoder.a8uyJX0hSO(input, true);
                MemoryStream decodedStream = new MemoryStream(decoded.Length);
                decodedStream.Position = 0;
                decodedStream.Write(decoded, 0, decoded.Length);
                decodedStream.Position = 0;

                JQ4yb1FVoyHKXjOTwRh document = new JQ4yb1FVoyHKXjOTwRh(decodedStream);
                decodedStream.Close();
                oAx1nri1cw(document);
            }

            /// <summary>
            /// With signed true, the decoded document is an envelope: one node holds a Base64
            /// payload and a Base64 signature. These are checked by wVWt3Dbjlj against
            /// owner.afUGPV1FXc.KhDtfHpmZS(). With signed false, the bytes are decoded and applied
            /// directly.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void LoadLicense(byte[] data, bool signed, DYRWV9FJT1NtOrJxQm3 owner)
            {
                if (signed == true)
                {
                    MemoryStream input = new MemoryStream();
                    input.Write(data, 0, data.Length);

                    nsyn7BFCXa9avqcjn3Y decoder = new nsyn7BFCXa9avqcjn3Y();
                    byte[] decoded = decoder.a8uyJX0hSO(input, true);
                    MemoryStream decodedStream = new MemoryStream(decoded.Length);
                    decodedStream.Position = 0;
                    decodedStream.Write(decoded, 0, decoded.Length);
                    decodedStream.Position = 0;

                    JQ4yb1FVoyHKXjOTwRh document = new JQ4yb1FVoyHKXjOTwRh(decodedStream);
                    decodedStream.Close();
                    dCKnLtFIkHA54I6v2PI node = document.It3tLEAQCn().vBQVlrWpg6(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(496306));
                    // Missing values or bad Base64 throw here. LoadLicenseFile and TryLoadLicense
                    // catch such exceptions; a direct caller receives them.
                    byte[] license = Convert.FromBase64String(node.SoXV3cD60j(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(496354)));//license
                    byte[] signature = Convert.FromBase64String(node.SoXV3cD60j(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(496384)));//signature
                    if (toxhNaFrRsXBTUw5HKf.wVWt3Dbjlj(owner.afUGPV1FXc.KhDtfHpmZS(), license, signature))
                    {
                        // On a match the payload goes round again with signed false, so it is
                        // decoded by a8uyJX0hSO a second time and then applied by
                        // ApplyLicenseProperties.
                        LoadLicense(license, false, owner);
                    }
                    else
                    {
                        // On a mismatch no license fields are applied. The collection returned by
                        // KhDtfHpmZS is cleared and afUGPV1FXc is replaced. The check above reads
                        // owner.afUGPV1FXc, while this reset acts on this instance's afUGPV1FXc.
                        if (afUGPV1FXc != null && afUGPV1FXc.KhDtfHpmZS() != null)
                            afUGPV1FXc.KhDtfHpmZS().Clear();
                        afUGPV1FXc = new toxhNaFrRsXBTUw5HKf();
                    }
                    // This runs after the recursive call has already set q5S1wX1g5C to false. So
                    // the outer call leaves it true whether or not the signature matched.
                    q5S1wX1g5C = signed;
                    return;
                }

                MemoryStream rawStream = new MemoryStream();
                rawStream.Write(data, 0, data.Length);

                nsyn7BFCXa9avqcjn3Y licenseDecoder = new nsyn7BFCXa9avqcjn3Y();
                byte[] plain = licenseDecoder.a8uyJX0hSO(rawStream, true);
                MemoryStream plainStream = new MemoryStream(plain.Length);
                plainStream.Position = 0;
                plainStream.Write(plain, 0, plain.Length);
                plainStream.Position = 0;

                JQ4yb1FVoyHKXjOTwRh licenseDocument = new JQ4yb1FVoyHKXjOTwRh(plainStream);
                plainStream.Close();
                ApplyLicenseProperties(licenseDocument);
                q5S1wX1g5C = signed;
            }

            /// <summary>
            /// Returns the decoded document without passing it to oAx1nri1cw or
            /// ApplyLicenseProperties. Unlike the other entry points, it leaves the stream open.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public JQ4yb1FVoyHKXjOTwRh DecryptDocument(byte[] data)
            {
                MemoryStream input = new MemoryStream();
                input.Write(data, 0, data.Length);

                nsyn7BFCXa9avqcjn3Y decoder = new nsyn7BFCXa9avqcjn3Y();
                byte[] decoded = decoder.a8uyJX0hSO(input, true);
                MemoryStream decodedStream = new MemoryStream(decoded.Length);
                decodedStream.Position = 0;
                decodedStream.Write(decoded, 0, decoded.Length);
                decodedStream.Position = 0;

                JQ4yb1FVoyHKXjOTwRh document = new JQ4yb1FVoyHKXjOTwRh(decodedStream);

                return document;
            }

            /// <summary>
            /// Any exception from opening or reading the file, decoding, the signature step or
            /// ApplyLicenseProperties ends in the catch. The catch resets afUGPV1FXc the same way a
            /// failed signature check does. Fields that ApplyLicenseProperties set before the
            /// failure keep their new values.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void LoadLicenseFile(string path, bool signed, DYRWV9FJT1NtOrJxQm3 owner)//from-file
            {
                try
                {
                    FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read);
                    file.Position = 0;
                    byte[] content = new byte[file.Length];
                    file.Read(content, 0, content.Length);
                    file.Close();

                    LoadLicense(content, signed, owner);
                }
                catch
                {
                    if (afUGPV1FXc != null && afUGPV1FXc.KhDtfHpmZS() != null)
                        afUGPV1FXc.KhDtfHpmZS().Clear();
                    afUGPV1FXc = new toxhNaFrRsXBTUw5HKf();
                }
            }

            /// <summary>
            /// Takes the same guarded path as LoadLicenseFile, for bytes already in memory.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void TryLoadLicense(byte[] data, bool signed, DYRWV9FJT1NtOrJxQm3 owner)
            {
                try
                {
                    LoadLicense(data, signed, owner);
                }
                catch
                {
                    if (afUGPV1FXc != null && afUGPV1FXc.KhDtfHpmZS() != null)
                        afUGPV1FXc.KhDtfHpmZS().Clear();
                    afUGPV1FXc = new toxhNaFrRsXBTUw5HKf();
                }
            }

            /// <summary>
            /// Reads the whole file and decodes it through DecryptDocument. Exceptions from
            /// opening, reading or decoding are not caught here.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public JQ4yb1FVoyHKXjOTwRh ReadDocumentFile(string path)
            {
                FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read);
                file.Position = 0;
                byte[] content = new byte[file.Length];
                file.Read(content, 0, content.Length);
                file.Close();
                return DecryptDocument(content);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void ImportPlainFile(string path)
            {
                // Builds the document directly from the path, skipping a8uyJX0hSO, then runs the
                // same oUH1pdsrSj pass over the same six fields as ImportEncryptedFile.
                oAx1nri1cw(new JQ4yb1FVoyHKXjOTwRh(path));

                if (kKyGx3YfyD.Length > 0)
                    kKyGx3YfyD = oUH1pdsrSj(path, kKyGx3YfyD);
                if (Wvr1q8luH2.Length > 0)
                    Wvr1q8luH2 = oUH1pdsrSj(path, Wvr1q8luH2);
                if (uW81K3jDNj.Trim().Length > 0)
                    uW81K3jDNj = oUH1pdsrSj(path, uW81K3jDNj.Trim());
                if (q861XhrC2Y.Trim().Length > 0)
                    q861XhrC2Y = oUH1pdsrSj(path, q861XhrC2Y.Trim());
                if (eExGDZhTp6.Trim().Length > 0)
                    eExGDZhTp6 = oUH1pdsrSj(path, eExGDZhTp6.Trim());

                if (QxcGoLJwIr.Length > 0)
                    QxcGoLJwIr = oUH1pdsrSj(path, QxcGoLJwIr);
            }
        }

        /// <summary>
        /// Has no layout attribute, so the C# default of sequential layout keeps the fields in the
        /// order declared.
        /// </summary>
        private struct NativeEntry
        {
            public Wo0dfiFlm6ohDjGnxhw Header;
            public AbPOryFoPN7LNLUh6d7 Body;
            public IntPtr Handle;
        }

        /// <summary>
        /// Field order and types fix the marshaled layout, so reordering or retyping a member
        /// shifts every later offset.
        /// </summary>
        private struct NativeEntryData
        {
            public uint FirstValue;
            public uint SecondValue;
            public char FirstChar;
            public char SecondChar;
            public byte FirstByte;
            public byte SecondByte;
            public uint ThirdValue;
            public uint FourthValue;
            public uint FifthValue;
            public uint SixthValue;
            public JDskh7Fi1t5uUfo8hN5 Nested;
            public uint SeventhValue;
            public IntPtr Pointer;
        }
        /// <summary>
        /// Holds a single record. Next is only an IntPtr, so any record it points to has to be
        /// marshaled separately from it.
        /// </summary>
        internal struct AdapterInfo
        {
            public IntPtr Next;
            public int ComboIndex;
            /// <summary>
            /// ByValTStr with SizeConst 260 reserves an inline buffer of 260 characters that
            /// includes the terminator, so at most 259 characters come back. Changing the size
            /// moves every later field.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string AdapterName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 132)]
            public string Description;
            public uint AddressLength;
            /// <summary>
            /// Always marshals as exactly 8 inline bytes, whatever AddressLength holds.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] Address;
            public int Index;
            public uint Type;
            public uint DhcpEnabled;
            public IntPtr CurrentIpAddress;
            /// <summary>
            /// These IpAddrString fields are embedded inline rather than referenced by pointer, so
            /// each one's full size counts toward this struct's layout.
            /// </summary>
            public IpAddrString IpAddressList;
            public IpAddrString GatewayList;
            public IpAddrString DhcpServer;
            /// <summary>
            /// In struct fields, bool marshals by default as a 4-byte Win32 BOOL, not as one byte.
            /// </summary>
            public bool HaveWins;
            public IpAddrString PrimaryWinsServer;
            public IpAddrString SecondaryWinsServer;
            public int LeaseObtained;
            public int LeaseExpires;
        }
        internal struct IpAddressString
        {
            /// <summary>
            /// The 16-character inline buffer includes the terminator, so at most 15 characters are
            /// returned.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string Value;
        }
        internal struct IpAddrString
        {
            /// <summary>
            /// Only a pointer; any following entry has to be read from it separately, since it is
            /// not embedded.
            /// </summary>
            public IntPtr Next;
            public IpAddressString IpAddress;
            public IpAddressString IpMask;
            public int Context;
        }
    }
}
