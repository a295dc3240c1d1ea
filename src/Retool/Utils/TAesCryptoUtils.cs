/*
 * Encrypts and decrypts UTF-8 strings with AES in CBC mode and PKCS7 padding, with Base64 output
 * and input. CreateAes builds the shared setup for both directions. Decrypt needs the same key and
 * IV bytes that Encrypt used. IVGenerator returns Base64, which the caller must decode before
 * passing it in.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Retool.Utils
{
    /// <summary>
    /// AES-256-CBC (PKCS7) of UTF-8 text, cipher text and IV as Base64.
    /// </summary>
    public class TAesCryptoUtils
    {
        /// <summary>
        /// A new random 16-byte IV as Base64.
        /// </summary>
        public static string IVGenerator()
        {
            using var aes = Aes.Create();
            aes.GenerateIV();
            return Convert.ToBase64String(aes.IV);
        }

        public static string Encrypt(string plain, byte[] iv, byte[] key)
        {
            using var aes = CreateAes(iv, key);
            using var enc = aes.CreateEncryptor();
            byte[] src = Encoding.UTF8.GetBytes(plain);
            // PKCS7 pads to whole 16-byte blocks, e.g. 5 bytes of text become 16 bytes, which is
            // 24 Base64 characters.
            return Convert.ToBase64String(enc.TransformFinalBlock(src, 0, src.Length));
        }

        public static string Decrypt(string base64, byte[] iv, byte[] key)
        {
            using var aes = CreateAes(iv, key);
            using var dec = aes.CreateDecryptor();
            // Bad Base64 throws here. A wrong key or IV usually fails the padding check in
            // TransformFinalBlock.
            byte[] src = Convert.FromBase64String(base64);
            return Encoding.UTF8.GetString(dec.TransformFinalBlock(src, 0, src.Length));
        }

        static Aes CreateAes(byte[] iv, byte[] key)
        {
            var aes = Aes.Create();
            aes.KeySize = 256;
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            // The setters throw unless the key has an AES length and the IV is 16 bytes.
            aes.Key = key;
            aes.IV = iv;
            return aes;
        }
    }
}
