/*
 * Turns gzip-compressed bytes back into plain bytes in memory; data that is not gzip makes the
 * read throw InvalidDataException.
 */
namespace Evlalix.Updater.Utils
{
    using System.IO;
    using System.IO.Compression;

    public static class ByteCompressor
    {
        public static byte[] DecompressBytes(byte[] bytes)
        {
            using (var input = new GZipStream(new MemoryStream(bytes), CompressionMode.Decompress))
            using (var output = new MemoryStream())
            {
                input.CopyTo(output);
                return output.ToArray();
            }
        }
    }
}
