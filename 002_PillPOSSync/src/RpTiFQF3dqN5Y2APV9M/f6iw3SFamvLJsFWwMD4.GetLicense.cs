using System;
using System.ComponentModel;
using System.IO;

using static PFg9Q9FFROM42TLg9w4.nsyn7BFCXa9avqcjn3Y;

namespace RpTiFQF3dqN5Y2APV9M
{
  partial class f6iw3SFamvLJsFWwMD4
  {
    // The licence last accepted, its raw bytes, and the machine identifiers read for its check.
    private DYRWV9FJT1NtOrJxQm3 GFMQAQ08Vf;
    private byte[] kxuZYYmr08;
    private string z1GZR0rs48, Hw3ZFNX5px, fgZZah8vVy, CtxZ3ItgPY, l9oZvKTfb7, bdQZypvtYe, H8NZTfhqMG, vvtZBx76Ip, H3QZINBOfS;

    private byte[] xkhQO3xQIC(string path) => File.ReadAllBytes(path);

    /// <summary>
    /// Grants a licence only when one validates through the loaders: the key the context saved for the type, else a
    /// licence file in the type's folder. Each is checked against a template that carries no key, so a licence key
    /// never matches it. With none valid, no licence: null, or a LicenseException when exceptions are allowed.
    /// </summary>
    public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
    {
      DYRWV9FJT1NtOrJxQm3 template = new DYRWV9FJT1NtOrJxQm3();
      bool valid;
      try
      {
        string saved = context?.GetSavedLicenseKey(type, null);
        valid = (saved != null && LoadFromData(template, Convert.FromBase64String(saved)))
          || LoadFromDirectory(template, Path.GetDirectoryName(type.Assembly.Location));
      }
      catch
      {
        valid = false;
      }
      if (valid)
        return new Granted(Convert.ToBase64String(kxuZYYmr08 ?? new byte[0]));
      if (allowExceptions)
        throw instance == null ? new LicenseException(type) : new LicenseException(type, instance);
      return null;
    }

    private sealed class Granted : License
    {
      private readonly string key;

      internal Granted(string key) => this.key = key;

      public override string LicenseKey => key;

      public override void Dispose()
      {
      }
    }
  }
}
