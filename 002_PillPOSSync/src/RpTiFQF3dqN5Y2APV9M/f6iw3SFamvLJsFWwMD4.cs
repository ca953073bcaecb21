/*
 * Loads a license, from a byte array or from a file in a directory, and accepts it only if it
 * passes a chain of checks. Each loader builds a fresh DYRWV9FJT1NtOrJxQm3 from the input and
 * compares its afUGPV1FXc array with the template's. When EhMQDYhSQK is set, it also matches
 * ktoQonG1Pa against nine values computed from hE3gqEFSc0AAFEQIdK8, or matches the license's
 * DQlQJqOhgn collection item by item against sH7TyH5oaY(). An accepted license replaces
 * GFMQAQ08Vf, after zGi1MHjXNu is called on the old one, and its raw bytes go into kxuZYYmr08. The
 * nine computed fields are shared state, rewritten by every check that reaches that stage, even
 * when the license is then rejected.
 */
using System;
using System.ComponentModel;
using System.IO;

using j5wkyNJoEQPLa8Rspw;

using static PFg9Q9FFROM42TLg9w4.nsyn7BFCXa9avqcjn3Y;

namespace RpTiFQF3dqN5Y2APV9M
{
  partial class f6iw3SFamvLJsFWwMD4 : LicenseProvider
  {
    /// <summary>
    /// Returns true only after the parsed license is stored in GFMQAQ08Vf. Every rejection calls
    /// zGi1MHjXNu on the new instance and returns false, leaving GFMQAQ08Vf and kxuZYYmr08
    /// untouched. NoInlining keeps the JIT from inlining this method into its callers.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private bool LoadFromData(DYRWV9FJT1NtOrJxQm3 template, byte[] data)
    {
      // Any exception anywhere below, from parsing or from indexing, is caught by the outer
      // handler and turned into a false result, so callers never see a throw from this method.
      try
      {
        // A new instance is always built, so a failed parse never disturbs the license already
        // held in GFMQAQ08Vf.
        DYRWV9FJT1NtOrJxQm3 license = new DYRWV9FJT1NtOrJxQm3();
        // The template supplies both its q5S1wX1g5C value and itself to OdH1xgjcvh, and the parsed
        // result is checked against the template's own fields below.
        license.OdH1xgjcvh(data, template.q5S1wX1g5C, template);

        // Every element is compared without stopping early. The loop runs over the license's
        // length and indexes the template's array with the same index, so if the license's array
        // is longer than the template's, the out-of-range read throws and the outer catch returns
        // false.
        bool valid = true;
        for (int index = 0; index < license.afUGPV1FXc.LXZtvAKn2U().Length; index++)
          if (license.afUGPV1FXc.LXZtvAKn2U()[index] != template.afUGPV1FXc.LXZtvAKn2U()[index])
            valid = false;

        // Matching elements are not enough: an array of 31 elements that all match still fails
        // here, while 40 matching elements pass.
        if (license.afUGPV1FXc.LXZtvAKn2U().Length < 32)
          valid = false;

        // The new instance is handed to zGi1MHjXNu before it is dropped, on this and on every
        // other rejection path.
        if (!valid)
        {
          license.zGi1MHjXNu();
          return false;
        }

        // When EhMQDYhSQK is false, the array check alone decides, and control jumps straight to
        // the acceptance code at the end.
        if (license.EhMQDYhSQK)
        {
          // z1GZR0rs48 takes no license input, while the next seven values are each derived from
          // the same four license fields: gp2QRRpVld, JV0GzEqg8Y, on7QUx5bhq and APpGsEDs8H.
          z1GZR0rs48 = hE3gqEFSc0AAFEQIdK8.p2eBF8Oey3();
          Hw3ZFNX5px = hE3gqEFSc0AAFEQIdK8.CeIT8Sa7V7(license.gp2QRRpVld, license.JV0GzEqg8Y, license.on7QUx5bhq, license.APpGsEDs8H);
          fgZZah8vVy = hE3gqEFSc0AAFEQIdK8.ppwTwfQxWK(license.gp2QRRpVld, license.JV0GzEqg8Y, license.on7QUx5bhq, license.APpGsEDs8H);
          CtxZ3ItgPY = hE3gqEFSc0AAFEQIdK8.S33Thjj3Yf(license.gp2QRRpVld, license.JV0GzEqg8Y, license.on7QUx5bhq, license.APpGsEDs8H);
          l9oZvKTfb7 = hE3gqEFSc0AAFEQIdK8.m3hTq9OELh(license.gp2QRRpVld, license.JV0GzEqg8Y, license.on7QUx5bhq, license.APpGsEDs8H);
          bdQZypvtYe = hE3gqEFSc0AAFEQIdK8.DrBTXYkww6(license.gp2QRRpVld, license.JV0GzEqg8Y, license.on7QUx5bhq, license.APpGsEDs8H);
          H8NZTfhqMG = hE3gqEFSc0AAFEQIdK8.ifETAcfcKC(license.gp2QRRpVld, license.JV0GzEqg8Y, license.on7QUx5bhq, license.APpGsEDs8H);
          vvtZBx76Ip = hE3gqEFSc0AAFEQIdK8.ydaTKnn9je(license.gp2QRRpVld, license.JV0GzEqg8Y, license.on7QUx5bhq, license.APpGsEDs8H);
          // If oh4TObIkrv returns the particular string tested below, H3QZINBOfS is replaced by
          // the H8NZTfhqMG value. In that case the ninth candidate duplicates the seventh.
          H3QZINBOfS = hE3gqEFSc0AAFEQIdK8.oh4TObIkrv();
          if (H3QZINBOfS == HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(485508))
            H3QZINBOfS = H8NZTfhqMG;

          // With no DQlQJqOhgn collection, only the ktoQonG1Pa match can succeed. An empty
          // ktoQonG1Pa is rejected here instead of reaching the collection comparison, which would
          // dereference the null DQlQJqOhgn.
          if (license.DQlQJqOhgn == null)
          {
            if(license.ktoQonG1Pa.Length > 0)
            {
              // Accepts if KpHBU3NqTh approves ktoQonG1Pa with the four license fields, or if the
              // ToString of any of the nine computed values equals ktoQonG1Pa's ToString. The
              // comparison is exact and case-sensitive.
              if (hE3gqEFSc0AAFEQIdK8.KpHBU3NqTh(license.ktoQonG1Pa, license.gp2QRRpVld, license.JV0GzEqg8Y, license.on7QUx5bhq, license.APpGsEDs8H) || z1GZR0rs48.ToString() == license.ktoQonG1Pa.ToString() || Hw3ZFNX5px.ToString() == license.ktoQonG1Pa.ToString() || fgZZah8vVy.ToString() == license.ktoQonG1Pa.ToString() || CtxZ3ItgPY.ToString() == license.ktoQonG1Pa.ToString() || l9oZvKTfb7.ToString() == license.ktoQonG1Pa.ToString() || bdQZypvtYe.ToString() == license.ktoQonG1Pa.ToString() || H8NZTfhqMG.ToString() == license.ktoQonG1Pa.ToString() || vvtZBx76Ip.ToString() == license.ktoQonG1Pa.ToString() || H3QZINBOfS.ToString() == license.ktoQonG1Pa.ToString())
              {
                // The previous license gets zGi1MHjXNu before its reference is overwritten, so at
                // most one instance is kept live in GFMQAQ08Vf.
                if(GFMQAQ08Vf != null)
                  GFMQAQ08Vf.zGi1MHjXNu();
                GFMQAQ08Vf = license;
                // Storing the raw input is wrapped separately, so a failure here cannot undo an
                // acceptance that has already been recorded.
                try {
                  kxuZYYmr08 = data;
                }
                catch { }
                return true;
              }
              else
              {
                license.zGi1MHjXNu();
                return false;
              }
            }
            else
            {
              license.zGi1MHjXNu();
              return false;
            }
          }

          // With a collection present, a non-empty ktoQonG1Pa still takes precedence, and the same
          // match rule decides without looking at the collection at all.
          if(license.ktoQonG1Pa.Length > 0)
          {
            if (hE3gqEFSc0AAFEQIdK8.KpHBU3NqTh(license.ktoQonG1Pa, license.gp2QRRpVld, license.JV0GzEqg8Y, license.on7QUx5bhq, license.APpGsEDs8H) || z1GZR0rs48.ToString() == license.ktoQonG1Pa.ToString() || Hw3ZFNX5px.ToString() == license.ktoQonG1Pa.ToString() || fgZZah8vVy.ToString() == license.ktoQonG1Pa.ToString() || CtxZ3ItgPY.ToString() == license.ktoQonG1Pa.ToString() || l9oZvKTfb7.ToString() == license.ktoQonG1Pa.ToString() || bdQZypvtYe.ToString() == license.ktoQonG1Pa.ToString() || H8NZTfhqMG.ToString() == license.ktoQonG1Pa.ToString() || vvtZBx76Ip.ToString() == license.ktoQonG1Pa.ToString() || H3QZINBOfS.ToString() == license.ktoQonG1Pa.ToString())
            {
              if (GFMQAQ08Vf != null)
                GFMQAQ08Vf.zGi1MHjXNu();
              GFMQAQ08Vf = license;
              try
              {
                kxuZYYmr08 = data;
              }
              catch { }
              return true;
            }
            else
            {
              license.zGi1MHjXNu();
              return false;
            }
          }
          else
          {
            // With an empty ktoQonG1Pa, the license's DQlQJqOhgn must mirror the collection
            // returned by sH7TyH5oaY(), compared in order, position by position.
            JQ4yb1FVoyHKXjOTwRh current = sH7TyH5oaY();
            // A different item count rejects at once, before any item is examined.
            if (current.It3tLEAQCn().Count != license.DQlQJqOhgn.It3tLEAQCn().Count)
            {
              license.zGi1MHjXNu();
              return false;
            }

            // Items are paired by index, so the same items in a different order fail on their Name
            // or their value count.
            for (int itemIndex = 0; itemIndex < current.It3tLEAQCn().Count; itemIndex++)
            {
              dCKnLtFIkHA54I6v2PI currentItem = current.It3tLEAQCn().yyCV96Iaw3(itemIndex);
              dCKnLtFIkHA54I6v2PI licensedItem = license.DQlQJqOhgn.It3tLEAQCn().yyCV96Iaw3(itemIndex);

              // T2fVZpJAYU is compared first because it also bounds the value loop below. Equal
              // counts make indexing the licensed item safe.
              if (currentItem.T2fVZpJAYU() != licensedItem.T2fVZpJAYU())
              {
                license.zGi1MHjXNu();
                return false;
              }
              // Names are trimmed on both sides, so " Main " and "Main" count as equal, while a
              // difference in case does not.
              if (currentItem.Name.Trim().ToString() != licensedItem.Name.Trim().ToString())
              {
                license.zGi1MHjXNu();
                return false;
              }

              for (int valueIndex = 0; valueIndex < currentItem.T2fVZpJAYU(); valueIndex++)
              {
                // A null TdEtq81ZIX on either side skips that position entirely, so a null value
                // on one side matches any value on the other side.
                if (currentItem.wfRVvEx3pw(valueIndex).TdEtq81ZIX() != null && licensedItem.wfRVvEx3pw(valueIndex).TdEtq81ZIX() != null)
                  if (currentItem.wfRVvEx3pw(valueIndex).TdEtq81ZIX().Trim().ToString() != licensedItem.wfRVvEx3pw(valueIndex).TdEtq81ZIX().Trim().ToString())
                  {
                    license.zGi1MHjXNu();
                    return false;
                  }
              }

            }
          }
        }

        // Reached when EhMQDYhSQK is false, or when the collection comparison passes. The
        // acceptance steps are the same as in the branches above.
        if(GFMQAQ08Vf != null)
          GFMQAQ08Vf.zGi1MHjXNu();
        GFMQAQ08Vf = license;
        try {
          kxuZYYmr08 = data;
        }
        catch { }
        return true;
      }
      catch(Exception) { return false; }
    }

    /// <summary>
    /// Finds and loads a license file from directory, using the same checks and the same acceptance
    /// steps as LoadFromData, except that kxuZYYmr08 is filled from xkhQO3xQIC on the file path
    /// instead of from an in-memory array.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private bool LoadFromDirectory(DYRWV9FJT1NtOrJxQm3 template, string directory)
    {
      // A non-empty wWbGbabrql that lacks the tested substring is treated as one exact file name.
      // An empty name, or one that contains that substring, is used as a search pattern in the
      // else branch instead.
      if (template.wWbGbabrql.Length > 0 && template.wWbGbabrql.IndexOf(HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(497970)) < 0)
      {
        // The path is built by plain concatenation of directory, a separator string and the name.
        // A missing file returns false without creating a license.
        if (File.Exists(directory + HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(496434) + template.wWbGbabrql))
        {
          try
          {
            DYRWV9FJT1NtOrJxQm3 license = new DYRWV9FJT1NtOrJxQm3();
            // o2i17o0qh8 reads the license from the file path, where LoadFromData used OdH1xgjcvh
            // on bytes. Everything after this point mirrors LoadFromData.
            license.o2i17o0qh8(directory + HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(496434) + template.wWbGbabrql, template.q5S1wX1g5C, template);

            bool valid = true;
            for (int index = 0; index < license.afUGPV1FXc.LXZtvAKn2U().Length; index++)
              if (license.afUGPV1FXc.LXZtvAKn2U()[index] != template.afUGPV1FXc.LXZtvAKn2U()[index])
                valid = false;

            if (license.afUGPV1FXc.LXZtvAKn2U().Length < 32)
              valid = false;

            if (!valid)
            {
              license.zGi1MHjXNu();
              return false;
            }

            if (license.EhMQDYhSQK)
            {
              z1GZR0rs48 = hE3gqEFSc0AAFEQIdK8.p2eBF8Oey3();
              Hw3ZFNX5px = hE3gqEFSc0AAFEQIdK8.CeIT8Sa7V7(license.gp2QRRpVld, license.JV0GzEqg8Y, license.on7QUx5bhq, license.APpGsEDs8H);
              fgZZah8vVy = hE3gqEFSc0AAFEQIdK8.ppwTwfQxWK(license.gp2QRRpVld, license.JV0GzEqg8Y, license.on7QUx5bhq, license.APpGsEDs8H);
              CtxZ3ItgPY = hE3gqEFSc0AAFEQIdK8.S33Thjj3Yf(license.gp2QRRpVld, license.JV0GzEqg8Y, license.on7QUx5bhq, license.APpGsEDs8H);
              l9oZvKTfb7 = hE3gqEFSc0AAFEQIdK8.m3hTq9OELh(license.gp2QRRpVld, license.JV0GzEqg8Y, license.on7QUx5bhq, license.APpGsEDs8H);
              bdQZypvtYe = hE3gqEFSc0AAFEQIdK8.DrBTXYkww6(license.gp2QRRpVld, license.JV0GzEqg8Y, license.on7QUx5bhq, license.APpGsEDs8H);
              H8NZTfhqMG = hE3gqEFSc0AAFEQIdK8.ifETAcfcKC(license.gp2QRRpVld, license.JV0GzEqg8Y, license.on7QUx5bhq, license.APpGsEDs8H);
              vvtZBx76Ip = hE3gqEFSc0AAFEQIdK8.ydaTKnn9je(license.gp2QRRpVld, license.JV0GzEqg8Y, license.on7QUx5bhq, license.APpGsEDs8H);
              H3QZINBOfS = hE3gqEFSc0AAFEQIdK8.oh4TObIkrv();
              if (H3QZINBOfS == HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(485508))
                H3QZINBOfS = H8NZTfhqMG;

              // A null DQlQJqOhgn with an empty ktoQonG1Pa is rejected here, for the same reason
              // as in LoadFromData.
              if (license.DQlQJqOhgn == null)
              {
                if (license.ktoQonG1Pa.Length > 0)
                {
                  if (hE3gqEFSc0AAFEQIdK8.KpHBU3NqTh(license.ktoQonG1Pa, license.gp2QRRpVld, license.JV0GzEqg8Y, license.on7QUx5bhq, license.APpGsEDs8H) || z1GZR0rs48.ToString() == license.ktoQonG1Pa.ToString() || Hw3ZFNX5px.ToString() == license.ktoQonG1Pa.ToString() || fgZZah8vVy.ToString() == license.ktoQonG1Pa.ToString() || CtxZ3ItgPY.ToString() == license.ktoQonG1Pa.ToString() || l9oZvKTfb7.ToString() == license.ktoQonG1Pa.ToString() || bdQZypvtYe.ToString() == license.ktoQonG1Pa.ToString() || H8NZTfhqMG.ToString() == license.ktoQonG1Pa.ToString() || vvtZBx76Ip.ToString() == license.ktoQonG1Pa.ToString() || H3QZINBOfS.ToString() == license.ktoQonG1Pa.ToString())
                  {
                    if (GFMQAQ08Vf != null)
                      GFMQAQ08Vf.zGi1MHjXNu();
                    GFMQAQ08Vf = license;
                    try {
                      // The file is read again by xkhQO3xQIC after acceptance. If that read
                      // throws, kxuZYYmr08 keeps its previous value while GFMQAQ08Vf already holds
                      // the new license.
                      kxuZYYmr08 = xkhQO3xQIC(directory + HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(496434) + template.wWbGbabrql);
                    }
                    catch { }
                    return true;
                  }
                  else
                  {
                    license.zGi1MHjXNu();
                    return false;
                  }
                }
                else
                {
                  license.zGi1MHjXNu();
                  return false;
                }
              }

              if (license.ktoQonG1Pa.Length > 0)
              {
                if (hE3gqEFSc0AAFEQIdK8.KpHBU3NqTh(license.ktoQonG1Pa, license.gp2QRRpVld, license.JV0GzEqg8Y, license.on7QUx5bhq, license.APpGsEDs8H) || z1GZR0rs48.ToString() == license.ktoQonG1Pa.ToString() || Hw3ZFNX5px.ToString() == license.ktoQonG1Pa.ToString() || fgZZah8vVy.ToString() == license.ktoQonG1Pa.ToString() || CtxZ3ItgPY.ToString() == license.ktoQonG1Pa.ToString() || l9oZvKTfb7.ToString() == license.ktoQonG1Pa.ToString() || bdQZypvtYe.ToString() == license.ktoQonG1Pa.ToString() || H8NZTfhqMG.ToString() == license.ktoQonG1Pa.ToString() || vvtZBx76Ip.ToString() == license.ktoQonG1Pa.ToString() || H3QZINBOfS.ToString() == license.ktoQonG1Pa.ToString())
                {
                  if (GFMQAQ08Vf != null)
                    GFMQAQ08Vf.zGi1MHjXNu();
                  GFMQAQ08Vf = license;
                  try
                  {
                    kxuZYYmr08 = xkhQO3xQIC(directory + HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(496434) + template.wWbGbabrql);
                  }
                  catch { }
                  return true;
                }
                else
                {
                  license.zGi1MHjXNu();
                  return false;
                }
              }
              else
              {
                // The item-by-item comparison with sH7TyH5oaY() follows the same rules as in
                // LoadFromData: equal counts, trimmed names, and trimmed values that are compared
                // only where both are non-null.
                JQ4yb1FVoyHKXjOTwRh current = sH7TyH5oaY();
                if (current.It3tLEAQCn().Count != license.DQlQJqOhgn.It3tLEAQCn().Count)
                {
                  license.zGi1MHjXNu();
                  return false;
                }

                for (int itemIndex = 0; itemIndex < current.It3tLEAQCn().Count; itemIndex++)
                {
                  dCKnLtFIkHA54I6v2PI currentItem = current.It3tLEAQCn().yyCV96Iaw3(itemIndex);
                  dCKnLtFIkHA54I6v2PI licensedItem = license.DQlQJqOhgn.It3tLEAQCn().yyCV96Iaw3(itemIndex);

                  if (currentItem.T2fVZpJAYU() != licensedItem.T2fVZpJAYU())
                  {
                    license.zGi1MHjXNu();
                    return false;
                  }
                  if (currentItem.Name.Trim().ToString() != licensedItem.Name.Trim().ToString())
                  {
                    license.zGi1MHjXNu();
                    return false;
                  }

                  for (int valueIndex = 0; valueIndex < currentItem.T2fVZpJAYU(); valueIndex++)
                  {
                    if (currentItem.wfRVvEx3pw(valueIndex).TdEtq81ZIX() != null && licensedItem.wfRVvEx3pw(valueIndex).TdEtq81ZIX() != null)
                      if (currentItem.wfRVvEx3pw(valueIndex).TdEtq81ZIX().Trim().ToString() != licensedItem.wfRVvEx3pw(valueIndex).TdEtq81ZIX().Trim().ToString())
                      {
                        license.zGi1MHjXNu();
                        return false;
                      }
                  }
                }
              }
            }

            if (GFMQAQ08Vf != null)
              GFMQAQ08Vf.zGi1MHjXNu();
            GFMQAQ08Vf = license;
            try
            {
              kxuZYYmr08 = xkhQO3xQIC(directory + HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(496434) + template.wWbGbabrql);
            }
            catch { }
            return true;
          }
          catch
          {
            // In the single-file branch, any exception, including a failed parse, simply yields
            // false.
            return false;
          }
        }
        else
        {
          return false;
        }
      }
      else
      {
        // The default pattern is used only when wWbGbabrql is empty. Otherwise the name, which
        // here contains the tested substring, becomes the pattern itself.
        string pattern = HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(497976);
        if (template.wWbGbabrql.Length > 0)
          pattern = template.wWbGbabrql;

        // GetFiles sits outside any try, so an error such as a missing directory propagates to the
        // caller instead of returning false. The framework does not guarantee the order of the
        // returned files, and the first file accepted wins.
        string[] files = Directory.GetFiles(directory, pattern);
        for (int fileIndex = 0; fileIndex < files.Length; fileIndex++)
        {
          // Each file has its own try, so an exception while reading one file moves the loop on to
          // the next file.
          try
          {
            DYRWV9FJT1NtOrJxQm3 license = new DYRWV9FJT1NtOrJxQm3();
            license.o2i17o0qh8(files[fileIndex], template.q5S1wX1g5C, template);

            bool valid = true;
            for (int index = 0; index < license.afUGPV1FXc.LXZtvAKn2U().Length; index++)
              if (template.afUGPV1FXc.LXZtvAKn2U()[index] != license.afUGPV1FXc.LXZtvAKn2U()[index])
                valid = false;

            if (license.afUGPV1FXc.LXZtvAKn2U().Length < 32)
              valid = false;

            // Only a failed array check skips to the next file. A file that passes it but fails a
            // later check ends the whole search with false.
            if (!valid)
            {
              license.zGi1MHjXNu();
              continue;
            }

            if (license.EhMQDYhSQK)
            {
              z1GZR0rs48 = hE3gqEFSc0AAFEQIdK8.p2eBF8Oey3();
              Hw3ZFNX5px = hE3gqEFSc0AAFEQIdK8.CeIT8Sa7V7(license.gp2QRRpVld, license.JV0GzEqg8Y, license.on7QUx5bhq, license.APpGsEDs8H);
              fgZZah8vVy = hE3gqEFSc0AAFEQIdK8.ppwTwfQxWK(license.gp2QRRpVld, license.JV0GzEqg8Y, license.on7QUx5bhq, license.APpGsEDs8H);
              CtxZ3ItgPY = hE3gqEFSc0AAFEQIdK8.S33Thjj3Yf(license.gp2QRRpVld, license.JV0GzEqg8Y, license.on7QUx5bhq, license.APpGsEDs8H);
              l9oZvKTfb7 = hE3gqEFSc0AAFEQIdK8.m3hTq9OELh(license.gp2QRRpVld, license.JV0GzEqg8Y, license.on7QUx5bhq, license.APpGsEDs8H);
              bdQZypvtYe = hE3gqEFSc0AAFEQIdK8.DrBTXYkww6(license.gp2QRRpVld, license.JV0GzEqg8Y, license.on7QUx5bhq, license.APpGsEDs8H);
              H8NZTfhqMG = hE3gqEFSc0AAFEQIdK8.ifETAcfcKC(license.gp2QRRpVld, license.JV0GzEqg8Y, license.on7QUx5bhq, license.APpGsEDs8H);
              vvtZBx76Ip = hE3gqEFSc0AAFEQIdK8.ydaTKnn9je(license.gp2QRRpVld, license.JV0GzEqg8Y, license.on7QUx5bhq, license.APpGsEDs8H);
              H3QZINBOfS = hE3gqEFSc0AAFEQIdK8.oh4TObIkrv();
              if (H3QZINBOfS == HRi1oSK7k1NQfXUmwB.jaF3pdf1Vb(485508))
                H3QZINBOfS = H8NZTfhqMG;

              if (license.DQlQJqOhgn == null)
              {
                if (license.ktoQonG1Pa.Length > 0)
                {
                  // Unlike the array check, a failed ktoQonG1Pa match returns false at once, so
                  // later files in the list are never tried.
                  if (hE3gqEFSc0AAFEQIdK8.KpHBU3NqTh(license.ktoQonG1Pa, license.gp2QRRpVld, license.JV0GzEqg8Y, license.on7QUx5bhq, license.APpGsEDs8H) || z1GZR0rs48.ToString() == license.ktoQonG1Pa.ToString() || Hw3ZFNX5px.ToString() == license.ktoQonG1Pa.ToString() || fgZZah8vVy.ToString() == license.ktoQonG1Pa.ToString() || CtxZ3ItgPY.ToString() == license.ktoQonG1Pa.ToString() || l9oZvKTfb7.ToString() == license.ktoQonG1Pa.ToString() || bdQZypvtYe.ToString() == license.ktoQonG1Pa.ToString() || H8NZTfhqMG.ToString() == license.ktoQonG1Pa.ToString() || vvtZBx76Ip.ToString() == license.ktoQonG1Pa.ToString() || H3QZINBOfS.ToString() == license.ktoQonG1Pa.ToString())
                  {
                    if (GFMQAQ08Vf != null)
                      GFMQAQ08Vf.zGi1MHjXNu();
                    GFMQAQ08Vf = license;
                    try
                    {
                      kxuZYYmr08 = xkhQO3xQIC(files[fileIndex]);
                    }
                    catch { }
                    return true;
                  }
                  else
                  {
                    license.zGi1MHjXNu();
                    return false;
                  }
                }
                else
                {
                  license.zGi1MHjXNu();
                  return false;
                }
              }

              if (license.ktoQonG1Pa.Length > 0)
              {
                if (hE3gqEFSc0AAFEQIdK8.KpHBU3NqTh(license.ktoQonG1Pa, license.gp2QRRpVld, license.JV0GzEqg8Y, license.on7QUx5bhq, license.APpGsEDs8H) || z1GZR0rs48.ToString() == license.ktoQonG1Pa.ToString() || Hw3ZFNX5px.ToString() == license.ktoQonG1Pa.ToString() || fgZZah8vVy.ToString() == license.ktoQonG1Pa.ToString() || CtxZ3ItgPY.ToString() == license.ktoQonG1Pa.ToString() || l9oZvKTfb7.ToString() == license.ktoQonG1Pa.ToString() || bdQZypvtYe.ToString() == license.ktoQonG1Pa.ToString() || H8NZTfhqMG.ToString() == license.ktoQonG1Pa.ToString() || vvtZBx76Ip.ToString() == license.ktoQonG1Pa.ToString() || H3QZINBOfS.ToString() == license.ktoQonG1Pa.ToString())
                {
                  if (GFMQAQ08Vf != null)
                    GFMQAQ08Vf.zGi1MHjXNu();
                  GFMQAQ08Vf = license;
                  try
                  {
                    kxuZYYmr08 = xkhQO3xQIC(files[fileIndex]);
                  }
                  catch { }
                  return true;
                }
                else
                {
                  license.zGi1MHjXNu();
                  return false;
                }
              }
              else
              {
                JQ4yb1FVoyHKXjOTwRh current = sH7TyH5oaY();
                // A mismatch in the collection comparison also ends the search instead of
                // continuing to the next file.
                if (current.It3tLEAQCn().Count != license.DQlQJqOhgn.It3tLEAQCn().Count)
                {
                  license.zGi1MHjXNu();
                  return false;
                }

                for (int itemIndex = 0; itemIndex < current.It3tLEAQCn().Count; itemIndex++)
                {
                  dCKnLtFIkHA54I6v2PI currentItem = current.It3tLEAQCn().yyCV96Iaw3(itemIndex);
                  dCKnLtFIkHA54I6v2PI licensedItem = license.DQlQJqOhgn.It3tLEAQCn().yyCV96Iaw3(itemIndex);

                  if (currentItem.T2fVZpJAYU() != licensedItem.T2fVZpJAYU())
                  {
                    license.zGi1MHjXNu();
                    return false;
                  }
                  if (currentItem.Name.Trim().ToString() != licensedItem.Name.Trim().ToString())
                  {
                    license.zGi1MHjXNu();
                    return false;
                  }

                  for (int valueIndex = 0; valueIndex < currentItem.T2fVZpJAYU(); valueIndex++)
                  {
                    if (currentItem.wfRVvEx3pw(valueIndex).TdEtq81ZIX() != null && licensedItem.wfRVvEx3pw(valueIndex).TdEtq81ZIX() != null)
                      if (currentItem.wfRVvEx3pw(valueIndex).TdEtq81ZIX().Trim().ToString() != licensedItem.wfRVvEx3pw(valueIndex).TdEtq81ZIX().Trim().ToString())
                      {
                        license.zGi1MHjXNu();
                        return false;
                      }
                  }
                }
              }
            }

            // A file that passes every check is accepted as it would be by LoadFromData, with its
            // contents read back from the matched path.
            if (GFMQAQ08Vf != null)
              GFMQAQ08Vf.zGi1MHjXNu();
            GFMQAQ08Vf = license;
            try
            {
              kxuZYYmr08 = xkhQO3xQIC(files[fileIndex]);
            }
            catch { }
            return true;
          }
          catch { }
        }

        // Reached when no files match the pattern, or when every file either threw or failed the
        // array check.
        return false;
      }
    }
  }
}
