using System;
using System.Security.Cryptography;
using System.Text;

namespace PCActivationUtil
{
    /// <summary>
    /// Text helpers for the activation data: hex of the random bytes and AES encryption of the
    /// value stored in the registry.
    /// </summary>
    public static class StringUtil
    {
        private static readonly byte[] aesKey = { 0x3A, 0x91, 0x5C, 0xE7, 0x12, 0x6B, 0xD4, 0x08, 0x9F, 0x27, 0xB3, 0x4E, 0xC1, 0x75, 0x0D, 0x66 };
        private static readonly byte[] aesIV = { 0x58, 0xA2, 0x1F, 0xC9, 0x34, 0x8D, 0x70, 0xE5, 0x0B, 0x96, 0x43, 0xDA, 0x2E, 0xB7, 0x61, 0x1C };

        /// <summary>
        /// Two hex digits a byte, with no separator.
        /// </summary>
        public static string ByteToHexWithoutSpace(byte[] bytes)
        {
            return BitConverter.ToString(bytes).Replace("-", "");
        }

        /// <summary>
        /// Encrypts the text with AES and returns it as Base64.
        /// </summary>
        public static string Crypt(string text)
        {
            byte[] data = Encoding.UTF8.GetBytes(text);
            using (Aes aes = Aes.Create())
            using (ICryptoTransform encryptor = aes.CreateEncryptor(aesKey, aesIV))
                return Convert.ToBase64String(encryptor.TransformFinalBlock(data, 0, data.Length));
        }

        /// <summary>
        /// Inverse of Crypt: decrypts the Base64 text back to the plain text.
        /// </summary>
        public static string Decrypt(string text)
        {
            byte[] data = Convert.FromBase64String(text);
            using (Aes aes = Aes.Create())
            using (ICryptoTransform decryptor = aes.CreateDecryptor(aesKey, aesIV))
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 0, data.Length));
        }
    }
}
