/*
 * Encrypts UTF-8 text with Rijndael in CBC mode with PKCS7 padding and returns base64; decryption
 * reverses each step and needs the same key and IV.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace CMS.Utils
{
    // Rijndael (AES) encryption of short texts, such as passwords, to and
    // from base64; the key is 32 bytes (AES-256) and the IV 16 bytes
    public class Rij
    {
        private static RijndaelManaged
            CreateCipher(byte[] bKey, byte[] bIV)
        {
            RijndaelManaged Cipher = new RijndaelManaged();
            Cipher.KeySize = 256;
            Cipher.BlockSize = 128;
            Cipher.Mode = CipherMode.CBC;
            Cipher.Padding = PaddingMode.PKCS7;
            Cipher.Key = bKey;
            // The IV must be 16 bytes to match the 128-bit block, or this setter throws.
            Cipher.IV = bIV;
            return Cipher;
        }

        public static string
            EncryptBase64(byte[] bKey, byte[] bIV, string sClearText)
        {
            using (RijndaelManaged Cipher = CreateCipher(bKey, bIV))
            using (ICryptoTransform Encryptor = Cipher.CreateEncryptor())
            {
                byte[] bClear = Encoding.UTF8.GetBytes(sClearText);
                // The whole text is encrypted in one call; padding rounds it up to 16-byte blocks,
                // so 5 bytes give 16, or 24 base64 characters.
                byte[] bSecured = Encryptor.TransformFinalBlock(bClear, 0, bClear.Length);
                return Convert.ToBase64String(bSecured);
            }
        }

        public static string
            DecryptBase64(byte[] bKey, byte[] bIV, string sSecuredText)
        {
            using (RijndaelManaged Cipher = CreateCipher(bKey, bIV))
            using (ICryptoTransform Decryptor = Cipher.CreateDecryptor())
            {
                // Malformed base64 throws FormatException; a wrong key or IV usually fails the
                // padding check and throws CryptographicException.
                byte[] bSecured = Convert.FromBase64String(sSecuredText);
                byte[] bClear = Decryptor.TransformFinalBlock(bSecured, 0, bSecured.Length);
                return Encoding.UTF8.GetString(bClear);
            }
        }
    }
}
