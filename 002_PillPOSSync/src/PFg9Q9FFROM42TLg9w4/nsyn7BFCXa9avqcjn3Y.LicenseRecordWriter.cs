/*
 * Builds a result object made of three named sections of key/value entries, filled from the
 * enclosing instance's fields. The single method creates each section, writes one entry per field
 * through SifVBF3CTB, and attaches it to the result through It3tLEAQCn().QGbVgYCRSE before
 * starting the next one. Most values are the field's own ToString() output. A few are trimmed
 * strings, joined lists, a flattened dictionary or compact dates assembled in place. The two
 * boolean parameters change only how one field, afUGPV1FXc, is rendered. Nothing else is read from
 * the parameters, so the sections and keys written are otherwise the same on every call.
 */
using System;

namespace PFg9Q9FFROM42TLg9w4
{
    internal sealed partial class nsyn7BFCXa9avqcjn3Y
    {
        internal sealed partial class DYRWV9FJT1NtOrJxQm3
        {
            /// <summary>
            /// NoInlining keeps this method as its own call frame instead of letting the JIT fold
            /// it into callers. The method returns a new result holding three sections in a fixed
            /// order. Parameter a has priority over e: when a is true, e is ignored. Every entry is
            /// written with an empty string as the third argument to SifVBF3CTB. Each .ToString()
            /// or .Trim() on a field throws NullReferenceException if that field is a null
            /// reference, which aborts the whole build with no partial result returned.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public JQ4yb1FVoyHKXjOTwRh JPE1d4qy33(bool a, bool e)
            {
                // The result starts empty and receives exactly three sections below, each added
                // only after all of its entries are written.
                JQ4yb1FVoyHKXjOTwRh result = new JQ4yb1FVoyHKXjOTwRh();

                // The first section is named by a string from the shared lookup; every key and
                // several constant values in this method come from that same lookup, indexed by
                // number.
                dCKnLtFIkHA54I6v2PI section = new dCKnLtFIkHA54I6v2PI(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(489710));
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(489746), Wro1uefIv9.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(489808), QSB14ejdvm.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(489864), fVg1ksaAvF.ToString(), "");
                // An empty list writes no entry at all, so readers must treat this key as
                // optional; contrast the dictionary below, which always writes its key, even with
                // an empty value.
                if (f5W1Ouvnvg.Count > 0)
                {
                    System.Text.StringBuilder builder = new System.Text.StringBuilder();
                    // The separator is appended before every element except the first, so n
                    // elements produce n-1 separators; for example three elements give element,
                    // separator, element, separator, element.
                    for (int index = 0; index < f5W1Ouvnvg.Count; index++)
                    {
                        if (index > 0)
                        {
                            builder.Append(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(489914));
                        }
                        // Two substrings inside each element are replaced before appending, so the
                        // stored text differs from the raw list entry and a reader must reverse
                        // these replacements to recover it.
                        builder.Append(f5W1Ouvnvg[index].Replace(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(487144), j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(489938)).Replace(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(487150), j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(489944)));
                    }
                    section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(489950), builder.ToString(), "");
                }
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(490020), q5S1wX1g5C.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(490052), zVE1hrmgVh.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(490092), Wvr1q8luH2.ToString(), "");
                // Trim removes leading and trailing whitespace from this value and the next; the
                // ToString call after it returns the same string unchanged.
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(490128), uW81K3jDNj.Trim().ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(490148), q861XhrC2Y.Trim().ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(490168), hMQ1Aasrs2.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(490196), yt41CNqAp5.ToString(), "");
                // This key and the next are always written with empty values, so readers see the
                // keys present but blank regardless of object state.
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(490246), "", "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(490314), "", "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(490394), R7iGcfSF1A.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(490436), KYqG6X8F2J.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(490476), aL6GUmvY0u.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(490520), JSgGR16AM7.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(490558), OP5GFDs5Ki.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(490632), MGDGa4i0BJ.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(490682), OFEG1s23kH.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(490716), ANhG3fRkLS.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(490754), fiBGyeSYRJ.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(490802), grCGvcgKav.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(490848), ATHGTpMnIW.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(490884), TxYGBVXXo1.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(490922), uVIGI4F5Lj.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(490968), fHpGtJfr0L.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(491006), RbhGfMnXIZ.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(491042), wkVGV3bfY9.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(491084), hZyGGlWxqb.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(491122), mEGGQvJwyw.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(491166), hIGGZeEACx.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(491198), do2GrOLcVu.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(491230), u4fG5C4Ags.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(491306), WhsGph8ux3.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(491370), NmMGY0RrJX.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(491420), txqGiSeT5G.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(491484), iG3G29R86p.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(491548), qkNGgVGgNC.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(491610), xOuGM63PO2.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(491680), l9MGdscK1e.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(491738), pV8G9UjB6D.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(491784), Hs0GWwAGMh.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(491852), Os8GlGuFBf.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(491932), GiIGEvBVVf.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(492028), DaLGnh6lMS.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(492114), Xb2GNZrUyj.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(492166), yG81sDbXEp.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(492218), YjhG0Wqsxm.ToString(), "");
                // The value here is a fixed lookup string rather than a field, as is the value on
                // the next line, so these two entries never vary between calls.
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(492280), j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(2160), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(492342), j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(492398), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(492410), GLDGH58Ph1.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(492502), NsP1zlNs71.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(492572), wWbGbabrql.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(492626), DA0G73gahx.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(492652), kKyGx3YfyD.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(492692), ygwGjoMKLT.ToString(), "");
                // Trimmed like the two earlier string fields, so surrounding whitespace in this
                // field is never stored.
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(492732), eExGDZhTp6.Trim().ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(492800), QxcGoLJwIr.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(492850), CelGJTWhZm.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(492924), uhFGSvTgxF.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(492984), HkwGmR9xen.ToString(), "");
                // The three branches all write the same key, so exactly one entry for afUGPV1FXc
                // is produced whichever flags are set.
                if (a)
                {
                    string joined = "";
                    // LXZtvAKn2U() is called again on every pass, both for the bound check and for
                    // the element. Each element is formatted with the same format string and
                    // concatenated with no separator, so an empty array stores an empty string.
                    for (int position = 0; position < afUGPV1FXc.LXZtvAKn2U().Length; position++)
                    {
                        joined += afUGPV1FXc.LXZtvAKn2U()[position].ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(485484));
                    }
                    section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(493024), joined.ToString(), "");
                }
                else if (e)
                {
                    // Used only when a is false and e is true; the value comes from gmvtFk2nCx()
                    // instead of the loop or ToString.
                    section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(493024), afUGPV1FXc.gmvtFk2nCx(), "");
                }
                else
                {
                    // With both flags false, the field's own ToString output is stored.
                    section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(493024), afUGPV1FXc.ToString(), "");
                }
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(493046), hNyGLBpmvA.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(493088), SG6Ge0pWxW.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(493116), ciQGumTvTj.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(493150), ymJG43R6PK.ToString(), "");
                // Accumulates the dictionary as one flat string. An empty dictionary leaves it
                // empty, and the key is still written below.
                string pairs = "";

                // Entries are visited in whatever order the dictionary's enumerator yields, so the
                // stored order is not controlled here.
                System.Collections.IDictionaryEnumerator enumerator = EIgQNVnyGy.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    // Each key and each value gets two replacements, and the second one rewrites
                    // any occurrence of the delimiter string itself. The delimiter is then
                    // appended after both the key and the value, so one entry yields key,
                    // delimiter, value, delimiter. Two entries yield four delimiters, with a
                    // trailing one at the end. Because embedded delimiters were rewritten first, a
                    // reader can split on the delimiter and pair alternate pieces.
                    pairs = pairs + enumerator.Key.ToString().Replace(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(8726), j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(493188)).Replace(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(486312), j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(493204))
                    + j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(486312) + enumerator.Value.ToString().Replace(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(8726), j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(493188)).Replace(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(486312), j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(493204))
                    + j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(486312);
                }
                // This replacement runs over the whole accumulated string after the loop, so it
                // also affects the delimiters and the already-rewritten text, not just raw keys
                // and values.
                pairs = pairs.Replace(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(447694), j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(266004));
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(493220), pairs, "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(493278), fcHQHOnyAg.ToString(), "");
                // The section must be attached before the variable is reassigned on the next
                // statement; once reassigned, this section is only reachable through the result.
                result.It3tLEAQCn().QGbVgYCRSE(section);

                // Second section. It is built on a fresh object through the same variable, so
                // entries below never mix with the first section.
                section = new dCKnLtFIkHA54I6v2PI(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(493342));
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(493372), pdcG8pRUGW.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(493422), C2ZGwUR2di.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(493472), PWgGkt4iLZ.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(493524), g0xGOAv7Is.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(493576), cHLGhT7qow.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(493638), AB7QQZFB1D.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(493706), jdkQZOaDaa.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(493770), W8dQreJnea.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(493836), Hd4Gq4g53Z.ToString(), "");
                // GC0GK38JoQ is written here and again under a different key a few lines down, so
                // both keys always carry the same value.
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(493922), GC0GK38JoQ.ToString(), "");
                // This entry is always the boolean literal false, regardless of any field.
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(493980), false.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(494024), APpGsEDs8H.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(494062), JV0GzEqg8Y.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(494100), on7QUx5bhq.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(494142), gp2QRRpVld.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(494180), GC0GK38JoQ.ToString(), "");
                // The date is built from separately formatted year, month and day with nothing
                // inserted between them. Any separator or padding comes only from the two format
                // strings; month and day share one format.
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(494222), xtqGX78W9x.Year.ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(485492)) + xtqGX78W9x.Month.ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(485500)) + xtqGX78W9x.Day.ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(485500)), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(494282), N8KQyQy1ui.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(494330), Jl5QFJBhPT.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(494386), GcCQa4VGOE.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(494460), ecGQT27dYe.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(494504), FbgQBS9jla.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(494548), UGwQIZEjdn.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(494590), QSmQ3Xpjq3.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(494642), I42QvXnQDZ.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(494710), VRbQt6yuZj.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(494758), KXGQfyS4Nr.ToString(), "");
                // Same date field and same formatting as the earlier entry, written under a second
                // key, so the two entries always match.
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(494816), xtqGX78W9x.Year.ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(485492)) + xtqGX78W9x.Month.ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(485500)) + xtqGX78W9x.Day.ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(485500)), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(494860), rVnQVVwuFT.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(494934), SMsGAIBrdh.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(495020), S9LQWZdmJy.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(495082), BGjQljbPJV.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(495154), FwWQ0l8VE1.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(495234), EhMQDYhSQK.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(495284), SqVQpIWmys.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(495338), UqKQSBoqLi.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(495388), jFCQnKFhaf.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(495438), t6aQc1e2bS.ToString(), "");
                // A second date field, IDZQ6gZ3Mb, is built the same way as xtqGX78W9x above,
                // using the same year and month/day format strings.
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(495502), IDZQ6gZ3Mb.Year.ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(485492)) + IDZQ6gZ3Mb.Month.ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(485500)) + IDZQ6gZ3Mb.Day.ToString(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(485500)), "");
                // Attaches the second section; as before, this must precede the reassignment that
                // follows.
                result.It3tLEAQCn().QGbVgYCRSE(section);

                // Third and last section, again started on a new object.
                section = new dCKnLtFIkHA54I6v2PI(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(495552));
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(495570), fF1Q1Gvo8K.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(495604), XlnQGGHYqt.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(495646), Mf8Q50ZXru.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(495696), AeSQYch0qH.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(495736), sfWQijraIb.ToString(), "");
                // Always written with an empty value, like the two blank keys in the first
                // section.
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(495786), "", "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(495858), oG5Q2isMM9.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(495910), jxaQgn3SYQ.ToString(), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(495958), oZqQMlRSqf.ToString(), "");
                // This value and the next are produced by the static helper AEyTCDu6gj from their
                // fields instead of by ToString, so their text depends on that helper alone.
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(496022), hE3gqEFSc0AAFEQIdK8.AEyTCDu6gj(y9aQdTVl5m), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(496082), hE3gqEFSc0AAFEQIdK8.AEyTCDu6gj(w6wQ93PLuT), "");
                section.SifVBF3CTB(j5wkyNJoEQPLa8Rspw.HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(496138), ktoQonG1Pa.ToString(), "");
                // Attaches the final section; no further entries are written after this.
                result.It3tLEAQCn().QGbVgYCRSE(section);

                // The caller receives the result with its sections in the order first, second,
                // third, matching the order of the QGbVgYCRSE calls above.
                return result;
            }
        }
    }
}
