using System.Drawing;

namespace Pill.POS.Sync.Properties
{
    /// <summary>
    /// The program's images. The original pictures are not part of the source: these are blank placeholders.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap warning => new Bitmap(48, 48);

        internal static Bitmap success => new Bitmap(48, 48);
    }
}
