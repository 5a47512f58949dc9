/*
 * AES in CBC mode with PKCS7 padding for the handler's payloads: strings are encrypted to base64
 * and base64 is decrypted back to strings. Both public methods use the UTF-8 bytes of the key text
 * as the key and the first 16 characters of that same text as the IV, so both ends must derive
 * them the same way.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace DalraVo.Security
{
    public class DalraVoSecurity
    {
        public static string DecryptStringAES(string cipherText, string key)
        {
            var keybytes = Encoding.UTF8.GetBytes(key);
            // Substring(0, 16) throws for a key shorter than 16 characters; 16 ASCII characters
            // give the 16-byte IV that a 128-bit block needs.
            var iv = Encoding.UTF8.GetBytes(key.Substring(0, 16));

            // Invalid base64 throws FormatException before decryption starts.
            var encrypted = Convert.FromBase64String(cipherText);
            var decriptedFromJavascript = DecryptStringFromBytes(encrypted, keybytes, iv);
            return decriptedFromJavascript;
        }

        public static string EncryptStringAES(string plainText, string key)
        {
            var keybytes = Encoding.UTF8.GetBytes(key);
            var iv = Encoding.UTF8.GetBytes(key.Substring(0, 16));

            var encryptedOfCsharp = EncryptStringToBytes(plainText, keybytes, iv);
            return Convert.ToBase64String(encryptedOfCsharp);
        }


        static byte[] EncryptStringToBytes(string plainText, byte[] key, byte[] iv)
        {
            // An empty plain text is rejected with ArgumentNullException too, so an empty string
            // cannot be encrypted.
            if (plainText == null || plainText.Length <= 0)
            {
                throw new ArgumentNullException("plainText");
            }

            if (key == null || key.Length <= 0)
            {
                throw new ArgumentNullException("key");
            }

            if (iv == null || iv.Length <= 0)
            {
                throw new ArgumentNullException("iv");
            }

            byte[] encrypted;

            using (var rijAlg = new RijndaelManaged())
            {
                rijAlg.Mode = System.Security.Cryptography.CipherMode.CBC; //mode Cbc
                rijAlg.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
                // A 128-bit block size makes this AES. The IV set below must be 16 bytes to match
                // the block, and a 32-byte key gives the 256-bit size.
                rijAlg.KeySize = 256;
                rijAlg.BlockSize = 128;


                rijAlg.Key = key;
                rijAlg.IV = iv;

                var encryptor = rijAlg.CreateEncryptor(rijAlg.Key, rijAlg.IV);

                using (var memoryStream = new MemoryStream())
                {
                    // Disposing the writer and the crypto stream flushes the final padded block,
                    // so the buffer is read only after this inner using ends.
                    using (var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                    using (var streamWriter = new StreamWriter(cryptoStream))
                    {
                        streamWriter.Write(plainText);
                    }

                    encrypted = memoryStream.ToArray();
                }
            }

            return encrypted;
        }

        static string DecryptStringFromBytes(byte[] cipherText, byte[] key, byte[] iv)
        {
            if (cipherText == null || cipherText.Length <= 0)
            {
                throw new ArgumentNullException("cipherText");
            }

            if (key == null || key.Length <= 0)
            {
                throw new ArgumentNullException("key");
            }

            if (iv == null || iv.Length <= 0)
            {
                throw new ArgumentNullException("iv");
            }

            string plaintext = null;

            using (var rijAlg = new RijndaelManaged())
            {
                rijAlg.Mode = System.Security.Cryptography.CipherMode.CBC; //mode Cbc
                rijAlg.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
                rijAlg.KeySize = 256;
                rijAlg.BlockSize = 128;


                rijAlg.Key = key;
                rijAlg.IV = iv;

                var decryptor = rijAlg.CreateDecryptor(rijAlg.Key, rijAlg.IV);

                // Any failure while reading, such as bad padding from a wrong key or corrupted
                // data, is rethrown as ArgumentException with a fixed message, and the original
                // exception is dropped.
                try
                {
                    using (var memoryStream = new MemoryStream(cipherText))
                    using (var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                    using (var streamReader = new StreamReader(cryptoStream))
                    {
                        plaintext = streamReader.ReadToEnd();
                    }
                }
                catch
                {
                    throw new ArgumentException("Wrong Decryption Key");
                }
            }

            return plaintext;
        }
    }
}
