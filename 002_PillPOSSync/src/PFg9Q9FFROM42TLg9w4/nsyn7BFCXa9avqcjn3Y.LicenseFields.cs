/*
 * Declares the licence object's fields. Its text fields start as empty strings, and its key
 * holder, hashtable and list are created up front, so they are not null before a licence is read.
 * Three methods forward to LoadLicense, LoadLicenseFile and ApplyLicenseProperties under the names
 * other code calls. Other members resolve a path against the licence file's folder and turn a
 * record into machine-file bytes by writing it out and encrypting it with Security.FileCipher. The
 * last one releases the licence key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using joaXm8fI2kiUwysy7X;

namespace PFg9Q9FFROM42TLg9w4
{
    internal sealed partial class nsyn7BFCXa9avqcjn3Y
    {
        /// <summary>
        /// A licence: the fields its record carries (JPE1d4qy33 writes them, ApplyLicenseProperties reads them back),
        /// with the types their readers and writers give them. The values only ever written as text are text.
        /// </summary>
        internal sealed partial class DYRWV9FJT1NtOrJxQm3
        {
            internal bool APpGsEDs8H, BGjQljbPJV, EhMQDYhSQK, FwWQ0l8VE1, JV0GzEqg8Y, S9LQWZdmJy, SqVQpIWmys, gp2QRRpVld, on7QUx5bhq, t6aQc1e2bS;
            internal bool q5S1wX1g5C, GC0GK38JoQ;
            internal int KXGQfyS4Nr, VRbQt6yuZj, jFCQnKFhaf;
            /// <summary>
            /// Typed with the TrialLimitKind enum from joaXm8fI2kiUwysy7X, so it defaults to that
            /// enum's zero value.
            /// </summary>
            internal TrialLimitKind UqKQSBoqLi;
            /// <summary>
            /// Both default to DateTime.MinValue until a licence sets them.
            /// </summary>
            internal DateTime IDZQ6gZ3Mb, xtqGX78W9x;
            internal byte[] AqUQEdCqvn, y9aQdTVl5m, w6wQ93PLuT;
            internal JQ4yb1FVoyHKXjOTwRh DQlQJqOhgn;
            /// <summary>
            /// Starts with no RSA key loaded, so its key bytes are empty and no signature check can
            /// pass until key text is loaded into it.
            /// </summary>
            internal toxhNaFrRsXBTUw5HKf afUGPV1FXc = new toxhNaFrRsXBTUw5HKf();
            internal Hashtable EIgQNVnyGy = new Hashtable();
            internal List<string> f5W1Ouvnvg = new List<string>();
            /// <summary>
            /// Every text field starts as "", not null, so reading one before a licence is loaded
            /// gives empty text.
            /// </summary>
            internal string AB7QQZFB1D = "", ANhG3fRkLS = "", ATHGTpMnIW = "", AeSQYch0qH = "", C2ZGwUR2di = "", CelGJTWhZm = "", DA0G73gahx = "", DaLGnh6lMS = "";
            internal string FbgQBS9jla = "", GLDGH58Ph1 = "", GcCQa4VGOE = "", GiIGEvBVVf = "", Hd4Gq4g53Z = "", HkwGmR9xen = "", Hs0GWwAGMh = "", I42QvXnQDZ = "";
            internal string JSgGR16AM7 = "", Jl5QFJBhPT = "", KYqG6X8F2J = "", MGDGa4i0BJ = "", Mf8Q50ZXru = "", N8KQyQy1ui = "", NmMGY0RrJX = "", NsP1zlNs71 = "";
            internal string OFEG1s23kH = "", OP5GFDs5Ki = "", Os8GlGuFBf = "", PWgGkt4iLZ = "", QSB14ejdvm = "", QSmQ3Xpjq3 = "", QxcGoLJwIr = "", R7iGcfSF1A = "";
            internal string RbhGfMnXIZ = "", SG6Ge0pWxW = "", SMsGAIBrdh = "", TxYGBVXXo1 = "", UGwQIZEjdn = "", W8dQreJnea = "", WhsGph8ux3 = "", Wro1uefIv9 = "";
            internal string Wvr1q8luH2 = "", Xb2GNZrUyj = "", XlnQGGHYqt = "", YjhG0Wqsxm = "", aL6GUmvY0u = "", cHLGhT7qow = "", ciQGumTvTj = "", do2GrOLcVu = "";
            internal string eExGDZhTp6 = "", ecGQT27dYe = "", fF1Q1Gvo8K = "", fHpGtJfr0L = "", fVg1ksaAvF = "", fcHQHOnyAg = "", fiBGyeSYRJ = "", g0xGOAv7Is = "";
            internal string grCGvcgKav = "", hIGGZeEACx = "", hMQ1Aasrs2 = "", hNyGLBpmvA = "", hZyGGlWxqb = "", iG3G29R86p = "", jdkQZOaDaa = "", jxaQgn3SYQ = "";
            internal string kKyGx3YfyD = "", l9MGdscK1e = "", mEGGQvJwyw = "", oG5Q2isMM9 = "", oZqQMlRSqf = "", pV8G9UjB6D = "", pdcG8pRUGW = "", q861XhrC2Y = "";
            internal string qkNGgVGgNC = "", rVnQVVwuFT = "", sfWQijraIb = "", txqGiSeT5G = "", u4fG5C4Ags = "", uVIGI4F5Lj = "", uW81K3jDNj = "", uhFGSvTgxF = "";
            internal string wWbGbabrql = "", wkVGV3bfY9 = "", xOuGM63PO2 = "", yG81sDbXEp = "", ygwGjoMKLT = "", ymJG43R6PK = "", yt41CNqAp5 = "", zVE1hrmgVh = "";
            internal string ktoQonG1Pa = "";

            /// <summary>
            /// Forwards the raw licence bytes, the signed flag and the owner unchanged to
            /// LoadLicense.
            /// </summary>
            internal void OdH1xgjcvh(byte[] data, bool signed, DYRWV9FJT1NtOrJxQm3 owner) => LoadLicense(data, signed, owner);

            internal void o2i17o0qh8(string path, bool signed, DYRWV9FJT1NtOrJxQm3 owner) => LoadLicenseFile(path, signed, owner);

            internal void oAx1nri1cw(JQ4yb1FVoyHKXjOTwRh document) => ApplyLicenseProperties(document);

            /// <summary>
            /// A path the licence names, taken relative to the folder of the licence file.
            /// </summary>
            internal string oUH1pdsrSj(string licencePath, string path) => Path.Combine(Path.GetDirectoryName(Path.GetFullPath(licencePath)), path);

            /// <summary>
            /// The record as the machine file carries it: written out, then put through the cipher the readers decrypt with.
            /// </summary>
            internal static byte[] c9L1DXIFZB(JQ4yb1FVoyHKXjOTwRh record)
            {
                MemoryStream stream = new MemoryStream();
                // The writer is not disposed, since that would close the memory stream Encrypt
                // still needs. dW6tNVwRe0 flushes it instead, so the stream holds the full text.
                record.dW6tNVwRe0(new StreamWriter(stream));
                return new Security.FileCipher().Encrypt(stream, true);
            }

            /// <summary>
            /// Releases the licence's key.
            /// </summary>
            internal void zGi1MHjXNu()
            {
                // Both checks are needed: the holder itself may be null, and a holder with no key
                // loaded returns null from KhDtfHpmZS.
                if (afUGPV1FXc != null && afUGPV1FXc.KhDtfHpmZS() != null)
                    afUGPV1FXc.KhDtfHpmZS().Clear();
                // A fresh, empty holder means the key bytes read as empty again until new key text
                // is loaded.
                afUGPV1FXc = new toxhNaFrRsXBTUw5HKf();
            }
        }
    }
}
