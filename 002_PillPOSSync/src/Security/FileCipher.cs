/*
 * Encrypts and decrypts files, strings and byte buffers with a symmetric cipher in CBC mode, using
 * one of two key and IV pairs that the constructor loads from Protection.StringTable. The file and
 * text helpers read or write whole files through a MemoryStream and hand it to Encrypt or Decrypt,
 * while the key-taking variants let the caller supply the key and take the IV from the loaded
 * fields. Every transform follows the same steps: turn the key and IV strings into bytes one
 * character at a time, create an algorithm from Protection.StringTable.CreateAlgorithm, push the
 * data through a CryptoStream and copy out the result. On failure the byte-array methods return a
 * one-byte array and DecryptToStream returns null, so callers must check for that.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace Security
{
    internal sealed partial class FileCipher
    {
        /// <summary>
        /// The key and IV strings are chosen by the useCurrentKeys flag; the legacy pair serves
        /// when the flag is false, and it is also the only IV used by EncryptBytesWithKey and
        /// DecryptStreamWithKey.
        /// </summary>
        private string legacyKey;
        private string currentKey;
        private string legacyIv;
        private string currentIv;
        private static string cachedText01;
        private static bool cachedTextLoaded01;
        private static string cachedText02;
        private static bool cachedTextLoaded02;
        private static string cachedText03;
        private static bool cachedTextLoaded03;
        private static string cachedText04;
        private static bool cachedTextLoaded04;
        private static string cachedText05;
        private static bool cachedTextLoaded05;
        private static string cachedText06;
        private static bool cachedTextLoaded06;
        private static string cachedText07;
        private static bool cachedTextLoaded07;
        private static string cachedText08;
        private static bool cachedTextLoaded08;
        private static string cachedText09;
        private static bool cachedTextLoaded09;
        private static string cachedText10;
        private static bool cachedTextLoaded10;
        private static string cachedText11;
        private static bool cachedTextLoaded11;
        private static string cachedText12;
        private static bool cachedTextLoaded12;
        private static string cachedText13;
        private static bool cachedTextLoaded13;
        private static string cachedText14;
        private static bool cachedTextLoaded14;
        private static string cachedText15;
        private static bool cachedTextLoaded15;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void CheckMarker()
        {
            {
                // The value comes from the string table by number, and the appended result stays
                // local, so the method writes no field and returns nothing.
                string marker = Protection.StringTable.Get(484026);
                if (marker.Length == 12)
                {
                    marker += Protection.StringTable.Get(484078);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FileCipher()
        {
            {
                // The runtime guard is initialized before any string-table lookup in this
                // constructor.
                Protection.RuntimeGuard.Initialize();
                // The fields start as empty strings and are then overwritten by the table lookups
                // below, so after construction they hold whatever the table returns.
                legacyKey = "";
                currentKey = "";
                legacyIv = "";
                currentIv = "";
                {
                    legacyKey = Protection.StringTable.Get(484084);
                    legacyIv = Protection.StringTable.Get(484152);
                    currentKey = Protection.StringTable.Get(484188);
                    currentIv = Protection.StringTable.Get(484256);
                }
            }
        }

        /// <summary>
        /// This function opens a file and encrypts it into a byte array.
        /// </summary>
        /// 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] EncryptFile(string path, bool useCurrentKeys)
        {
            // FileShare.Read lets other readers keep the file open while it is loaded whole into
            // memory.
            FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
            byte[] content = new byte[file.Length];
            file.Read(content, 0, content.Length);
            MemoryStream buffer = new MemoryStream();
            // The bytes go into a MemoryStream only because Encrypt takes a stream; Encrypt calls
            // ToArray, which returns every byte regardless of Position, so the buffer does not
            // need rewinding.
            buffer.Write(content, 0, content.Length);
            file.Close();
            return Encrypt(buffer, useCurrentKeys);
        }

        /// <summary>
        /// This function writes an encrypted version of the string argument to the file
        /// specified by the second argument.
        /// </summary>
        /// 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void WriteEncryptedText(string text, string path)
        {
            // Encoding.Unicode is UTF-16 little-endian, two bytes per character for most text, so
            // "AB" becomes 4 bytes; ReadEncryptedText must decode with the same encoding.
            byte[] content = System.Text.Encoding.Unicode.GetBytes(text);
            MemoryStream buffer = new MemoryStream();
            buffer.Write(content, 0, content.Length);
            // Text files are always written with the current key and IV, so they can be read back
            // only with useCurrentKeys set to true.
            byte[] encrypted = Encrypt(buffer, true);
            // Creates any missing parent folders and does nothing if they already exist; the path
            // needs a directory part, since a bare file name gives an empty directory name, which
            // CreateDirectory rejects.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // FileMode.Create truncates an existing file, so earlier contents are replaced
            // completely.
            FileStream file = new FileStream(path, FileMode.Create, FileAccess.ReadWrite);
            file.Write(encrypted, 0, encrypted.Length);
            file.Close();
        }

        /// <summary>
        /// This function decrypts a file into a string as its return value.
        /// </summary>
        /// 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ReadEncryptedText(string path)
        {
            FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read);
            byte[] content = new byte[file.Length];
            file.Read(content, 0, content.Length);
            file.Close();
            MemoryStream buffer = new MemoryStream();
            buffer.Write(content, 0, content.Length);
            // Decrypts with the current keys, matching WriteEncryptedText; if decryption fails,
            // Decrypt returns a one-byte array and the decoded string will not be the stored text.
            byte[] decrypted = Decrypt(buffer, true);
            return System.Text.Encoding.Unicode.GetString(decrypted, 0, decrypted.Length);
        }

        /// <summary>
        /// This function encrypts a file given in argument 1 using the key
        /// from the second argument.
        /// </summary>
        /// 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] EncryptFileWithKey(string path, byte[] key)
        {
            FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
            byte[] content = new byte[file.Length];
            file.Read(content, 0, content.Length);
            file.Close();
            // The caller's key is used with the legacy IV, because EncryptBytesWithKey always
            // reads legacyIv.
            return EncryptBytesWithKey(content, key);
        }

        /// <summary>
        /// This function returns a byte array encrypted using the current keys
        /// if the second parameter is true. Otherwise, the function will use 
        /// the legacy keys (given for downward compatibility with previously
        /// encrypted files).
        /// </summary>
        /// 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] Encrypt(MemoryStream input, bool useCurrentKeys)
        {
            int step = 0;
            try
            {
                string keyText, ivText;
                // Starts from the legacy pair and switches to the current pair only when
                // useCurrentKeys is true.
                keyText = legacyKey;
                ivText = legacyIv;
                if (useCurrentKeys)
                {
                    keyText = currentKey;
                    ivText = currentIv;
                }
                // Each character becomes one byte, so an n-character key string gives an n-byte
                // key; Convert.ToByte throws OverflowException for a character above 255, which
                // ends in the catch block below.
                byte[] key = new byte[keyText.Length];
                for (int i = 0; i < keyText.Length; i++)
                {
                    key[i] = Convert.ToByte(keyText[i]);
                }
                byte[] iv = new byte[ivText.Length];
                for (int i = 0; i < ivText.Length; i++)
                {
                    iv[i] = Convert.ToByte(ivText[i]);
                }
                // The algorithm type and its padding come from CreateAlgorithm; only the mode is
                // set here, and the key and IV byte lengths must be sizes that algorithm accepts
                // or CreateEncryptor throws.
                SymmetricAlgorithm algorithm = Protection.StringTable.CreateAlgorithm();
                algorithm.Mode = CipherMode.CBC;
                ICryptoTransform transform = algorithm.CreateEncryptor(key, iv);
                MemoryStream output = new MemoryStream();
                CryptoStream crypto = new CryptoStream(output, transform, CryptoStreamMode.Write);
                byte[] data = input.ToArray();
                crypto.Write(data, 0, data.Length);
                // FlushFinalBlock writes the last, padded block into output; reading output before
                // this call would leave that block out.
                crypto.FlushFinalBlock();
                // The result is copied out before the streams are closed.
                byte[] result = output.ToArray();
                output.Close();
                crypto.Close();
                return result;
            }
            catch (System.Exception ex)
            {
                try
                {
                    // The failure message joins two table strings, the step counter and the full
                    // exception text, and is shown in a Windows Forms message box; any error from
                    // showing it is swallowed.
                    MessageBox.Show(Protection.StringTable.Get(484292) + step.ToString() + Protection.StringTable.Get(321536) + ex.ToString());
                }
                catch
                {
                }
            }
            // Reached only after an exception, so a one-byte array marks failure instead of an
            // exception reaching the caller.
            return new byte[1];
        }

        /// <summary>
        /// This function encrypts data with the given initialization vector and key.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] EncryptWithKeyAndIv(byte[] data, byte[] iv, byte[] key)
        {
            // Unlike Encrypt, both the IV and the key come from the caller as raw bytes, so no
            // character conversion happens and neither loaded pair is used.
            int step = 0;
            try
            {
                byte[] ivBytes, keyBytes;
                ivBytes = iv;
                keyBytes = key;
                SymmetricAlgorithm algorithm = Protection.StringTable.CreateAlgorithm();
                algorithm.Mode = CipherMode.CBC;
                // CreateEncryptor takes the key first and the IV second, while this method's
                // parameters come in the opposite order.
                ICryptoTransform transform = algorithm.CreateEncryptor(keyBytes, ivBytes);
                MemoryStream output = new MemoryStream();
                CryptoStream crypto = new CryptoStream(output, transform, CryptoStreamMode.Write);
                byte[] input = data;
                crypto.Write(input, 0, input.Length);
                crypto.FlushFinalBlock();
                byte[] result = output.ToArray();
                output.Close();
                crypto.Close();
                return result;
            }
            catch (System.Exception ex)
            {
                try
                {
                    MessageBox.Show(Protection.StringTable.Get(484292) + step.ToString() + Protection.StringTable.Get(321536) + ex.ToString());
                }
                catch
                {
                }
            }
            return new byte[1];
        }

        /// <summary>
        /// Does the same work as Encrypt but takes the plaintext as a byte array instead of a
        /// MemoryStream.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] EncryptBytes(byte[] data, bool useCurrentKeys)
        {
            int step = 0;
            try
            {
                string keyText, ivText;
                keyText = legacyKey;
                ivText = legacyIv;
                if (useCurrentKeys)
                {
                    keyText = currentKey;
                    ivText = currentIv;
                }
                byte[] key = new byte[keyText.Length];
                for (int i = 0; i < keyText.Length; i++)
                {
                    key[i] = Convert.ToByte(keyText[i]);
                }
                byte[] iv = new byte[ivText.Length];
                for (int i = 0; i < ivText.Length; i++)
                {
                    iv[i] = Convert.ToByte(ivText[i]);
                }
                SymmetricAlgorithm algorithm = Protection.StringTable.CreateAlgorithm();
                algorithm.Mode = CipherMode.CBC;
                ICryptoTransform transform = algorithm.CreateEncryptor(key, iv);
                MemoryStream output = new MemoryStream();
                CryptoStream crypto = new CryptoStream(output, transform, CryptoStreamMode.Write);
                byte[] input = data;
                crypto.Write(input, 0, input.Length);
                crypto.FlushFinalBlock();
                byte[] result = output.ToArray();
                output.Close();
                crypto.Close();
                return result;
            }
            catch (System.Exception ex)
            {
                try
                {
                    MessageBox.Show(Protection.StringTable.Get(484292) + step.ToString() + Protection.StringTable.Get(321536) + ex.ToString());
                }
                catch
                {
                }
            }
            return new byte[1];
        }

        /// <summary>
        /// Mixes sources: the key comes from the caller, and only the IV follows the useCurrentKeys
        /// flag.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] EncryptWithKey(MemoryStream input, byte[] key, bool useCurrentKeys)
        {
            int step = 0;
            try
            {
                string ivText;
                ivText = legacyIv;
                if (useCurrentKeys)
                {
                    ivText = currentIv;
                }
                // The caller's key array is used as given, so its length must suit the algorithm.
                byte[] keyBytes = key;
                byte[] iv = new byte[ivText.Length];
                for (int i = 0; i < ivText.Length; i++)
                {
                    iv[i] = Convert.ToByte(ivText[i]);
                }
                SymmetricAlgorithm algorithm = Protection.StringTable.CreateAlgorithm();
                algorithm.Mode = CipherMode.CBC;
                ICryptoTransform transform = algorithm.CreateEncryptor(keyBytes, iv);
                MemoryStream output = new MemoryStream();
                CryptoStream crypto = new CryptoStream(output, transform, CryptoStreamMode.Write);
                byte[] data = input.ToArray();
                crypto.Write(data, 0, data.Length);
                crypto.FlushFinalBlock();
                byte[] result = output.ToArray();
                output.Close();
                crypto.Close();
                return result;
            }
            catch (System.Exception ex)
            {
                try
                {
                    MessageBox.Show(Protection.StringTable.Get(484292) + step.ToString() + Protection.StringTable.Get(321536) + ex.ToString());
                }
                catch
                {
                }
            }
            return new byte[1];
        }

        /// <summary>
        /// This function decrypts a file into a byte array.
        /// </summary>
        /// 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] DecryptFile(string path, bool useCurrentKeys)
        {
            // Reads the whole encrypted file under a shared read lock and hands the bytes to
            // Decrypt with the same flag used to encrypt them.
            FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
            byte[] content = new byte[file.Length];
            file.Read(content, 0, content.Length);
            MemoryStream buffer = new MemoryStream();
            buffer.Write(content, 0, content.Length);
            file.Close();
            return Decrypt(buffer, useCurrentKeys);
        }

        /// <summary>
        /// This function uses the current keys if the second argument is 
        /// true. Otherwise, it uses the legacy keys used with older encryption
        /// methods (for downward compatibility).
        /// </summary>
        /// 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] Decrypt(MemoryStream input, bool useCurrentKeys)
        {
            // Uses the same key choice and byte conversion as Encrypt, so data decrypts only with
            // the flag it was encrypted under.
            try
            {
                string keyText, ivText;
                keyText = legacyKey;
                ivText = legacyIv;
                if (useCurrentKeys)
                {
                    keyText = currentKey;
                    ivText = currentIv;
                }
                byte[] key = new byte[keyText.Length];
                for (int i = 0; i < keyText.Length; i++)
                {
                    key[i] = Convert.ToByte(keyText[i]);
                }
                byte[] iv = new byte[ivText.Length];
                for (int i = 0; i < ivText.Length; i++)
                {
                    iv[i] = Convert.ToByte(ivText[i]);
                }
                SymmetricAlgorithm algorithm = Protection.StringTable.CreateAlgorithm();
                algorithm.Mode = CipherMode.CBC;
                ICryptoTransform transform = algorithm.CreateDecryptor(key, iv);
                MemoryStream output = new MemoryStream();
                // The decryptor runs in write mode: ciphertext is written in and plaintext
                // collects in output.
                CryptoStream crypto = new CryptoStream(output, transform, CryptoStreamMode.Write);
                byte[] data = input.ToArray();
                crypto.Write(data, 0, data.Length);
                // The padding of the final block is checked here; a wrong key or damaged data
                // usually fails at this point.
                crypto.FlushFinalBlock();
                byte[] result = output.ToArray();
                output.Close();
                crypto.Close();
                return result;
            }
            catch
            {
            }
            // Every exception is swallowed with no message, so a wrong key, bad padding or a
            // character above 255 all end here with a one-byte result.
            return new byte[1];
        }

        /// <summary>
        /// Inverse of EncryptWithKey: the same key and the same useCurrentKeys flag must be passed
        /// to recover the data.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] DecryptWithKey(MemoryStream input, byte[] key, bool useCurrentKeys)
        {
            try
            {
                string ivText;
                ivText = legacyIv;
                if (useCurrentKeys)
                {
                    ivText = currentIv;
                }
                byte[] keyBytes = key;
                byte[] iv = new byte[ivText.Length];
                for (int i = 0; i < ivText.Length; i++)
                {
                    iv[i] = Convert.ToByte(ivText[i]);
                }
                SymmetricAlgorithm algorithm = Protection.StringTable.CreateAlgorithm();
                algorithm.Mode = CipherMode.CBC;
                ICryptoTransform transform = algorithm.CreateDecryptor(keyBytes, iv);
                MemoryStream output = new MemoryStream();
                CryptoStream crypto = new CryptoStream(output, transform, CryptoStreamMode.Write);
                byte[] data = input.ToArray();
                crypto.Write(data, 0, data.Length);
                crypto.FlushFinalBlock();
                byte[] result = output.ToArray();
                output.Close();
                crypto.Close();
                return result;
            }
            catch (Exception ex) when (!(ex is CryptographicException))
            {
            }
            return new byte[1];
        }

        /// <summary>
        /// Always pairs the caller's key with the legacy IV, whatever keys were used elsewhere;
        /// DecryptStreamWithKey reverses it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] EncryptBytesWithKey(byte[] data, byte[] key)
        {
            try
            {
                string ivText;
                ivText = legacyIv;
                // The IV string becomes one byte per character, as in the other methods.
                byte[] iv = new byte[ivText.Length];
                for (int i = 0; i < ivText.Length; i++)
                {
                    iv[i] = Convert.ToByte(ivText[i]);
                }
                SymmetricAlgorithm algorithm = Protection.StringTable.CreateAlgorithm();
                algorithm.Mode = CipherMode.CBC;
                ICryptoTransform transform = algorithm.CreateEncryptor(key, iv);
                MemoryStream output = new MemoryStream();
                CryptoStream crypto = new CryptoStream(output, transform, CryptoStreamMode.Write);
                byte[] input = data;
                crypto.Write(input, 0, input.Length);
                crypto.FlushFinalBlock();
                byte[] result = output.ToArray();
                output.Close();
                crypto.Close();
                return result;
            }
            catch
            {
            }
            return new byte[1];
        }

        /// <summary>
        /// Reverses EncryptBytesWithKey and EncryptFileWithKey, which also use the legacy IV with
        /// the caller's key.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] DecryptStreamWithKey(MemoryStream input, byte[] key)
        {
            try
            {
                string ivText;
                ivText = legacyIv;
                byte[] iv = new byte[ivText.Length];
                for (int i = 0; i < ivText.Length; i++)
                {
                    iv[i] = Convert.ToByte(ivText[i]);
                }
                SymmetricAlgorithm algorithm = Protection.StringTable.CreateAlgorithm();
                algorithm.Mode = CipherMode.CBC;
                ICryptoTransform transform = algorithm.CreateDecryptor(key, iv);
                MemoryStream output = new MemoryStream();
                CryptoStream crypto = new CryptoStream(output, transform, CryptoStreamMode.Write);
                byte[] data = input.ToArray();
                crypto.Write(data, 0, data.Length);
                crypto.FlushFinalBlock();
                byte[] result = output.ToArray();
                output.Close();
                crypto.Close();
                return result;
            }
            catch (Exception ex) when (!(ex is CryptographicException))
            {
            }
            return new byte[1];
        }

        /// <summary>
        /// Decrypts like Decrypt but returns the plaintext as a new stream, and null instead of a
        /// one-byte array on failure.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MemoryStream DecryptToStream(MemoryStream input, bool useCurrentKeys)
        {
            try
            {
                string keyText, ivText;
                keyText = legacyKey;
                ivText = legacyIv;
                if (useCurrentKeys)
                {
                    keyText = currentKey;
                    ivText = currentIv;
                }
                byte[] key = new byte[keyText.Length];
                for (int i = 0; i < keyText.Length; i++)
                {
                    key[i] = Convert.ToByte(keyText[i]);
                }
                byte[] iv = new byte[ivText.Length];
                for (int i = 0; i < ivText.Length; i++)
                {
                    iv[i] = Convert.ToByte(ivText[i]);
                }
                SymmetricAlgorithm algorithm = Protection.StringTable.CreateAlgorithm();
                algorithm.Mode = CipherMode.CBC;
                ICryptoTransform transform = algorithm.CreateDecryptor(key, iv);
                MemoryStream output = new MemoryStream();
                CryptoStream crypto = new CryptoStream(output, transform, CryptoStreamMode.Write);
                byte[] data = input.ToArray();
                crypto.Write(data, 0, data.Length);
                crypto.FlushFinalBlock();
                // ToArray still works on a closed MemoryStream, so copying output after Close is
                // valid.
                output.Close();
                crypto.Close();
                // The returned stream wraps a fresh copy of the plaintext and starts at position
                // 0, ready to be read.
                return new MemoryStream(output.ToArray());
            }
            catch
            {
            }
            // Any exception leads here, so callers must check for null before reading the stream.
            return null;
        }
    }
}
