/*
 * Encrypts and decrypts byte arrays with Triple DES. encrypt3des writes a fresh IV ahead of its
 * output, and decrypt3des reads it back from there, so the whole block must be passed back with
 * the same key.
 */
namespace SyteLio
{
    using System;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;

    /// <summary>
    /// Triple DES encryption of templates and stored settings. An encrypted block is the
    /// 8-byte initialisation vector followed by the CBC cipher text (PKCS7 padding).
    /// </summary>
    public static class CryptoTools
    {
        /// <summary>
        /// Derives a 24-byte Triple DES key from a pass phrase.
        /// </summary>
        public static byte[] generateKey(string passPhrase)
        {
            using (SHA256 sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(passPhrase));
                // The 32-byte SHA-256 hash is cut to its first 24 bytes, the Triple DES key size,
                // so one pass phrase always yields the same key.
                byte[] key = new byte[24];
                Array.Copy(hash, key, key.Length);
                return key;
            }
        }

        public static byte[] encrypt3des(byte[] data, byte[] key)
        {
            using (TripleDES des = TripleDES.Create())
            {
                des.Key = key;
                // A new IV on each call makes encrypting the same data twice give different
                // output.
                des.GenerateIV();
                using (MemoryStream output = new MemoryStream())
                {
                    output.Write(des.IV, 0, des.IV.Length);
                    using (CryptoStream crypto = new CryptoStream(output, des.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        crypto.Write(data, 0, data.Length);
                        // The padded last block must be written before ToArray reads the stream: a
                        // 10-byte input pads to 16, giving 8 + 16 = 24 bytes.
                        crypto.FlushFinalBlock();
                        return output.ToArray();
                    }
                }
            }
        }

        public static byte[] decrypt3des(byte[] data, byte[] key)
        {
            using (TripleDES des = TripleDES.Create())
            {
                des.Key = key;
                // The 64-bit block size makes the IV the first 8 bytes.
                byte[] iv = new byte[des.BlockSize / 8];
                if (data.Length < iv.Length)
                {
                    throw new CryptographicException("The data is too short to be Triple DES encrypted.");
                }
                Array.Copy(data, iv, iv.Length);
                des.IV = iv;
                using (ICryptoTransform decryptor = des.CreateDecryptor())
                {
                    return decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length);
                }
            }
        }
    }
}
