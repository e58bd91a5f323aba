/*
 * Turns strings into Base64 ciphertext and back with Rijndael. The public Encrypt and Decrypt
 * derive a 16-, 24- or 32-byte key plus a 16-byte IV from the password and a fixed salt, then pass
 * the bytes to the private stream helpers. A round trip works only when both sides use the same
 * password and the same Bits.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace talsaVia
{
    class cs_aes
    {
        // 默认构造函数
        public cs_aes()
        {
        }

        // 加密函数
        private Byte[] Encrypt(Byte[] clearData, Byte[] Key, Byte[] IV)
        {
            // The library defaults apply, CBC with PKCS7 padding, so the output is always whole
            // 16-byte blocks and even an empty input yields one block.
            MemoryStream ms = new MemoryStream();
            Rijndael alg = Rijndael.Create();
            alg.Key = Key;
            alg.IV = IV;
            CryptoStream cs = new CryptoStream(ms, alg.CreateEncryptor(), CryptoStreamMode.Write);
            cs.Write(clearData, 0, clearData.Length);
            // Closing the CryptoStream flushes the final padded block into ms, so ToArray must
            // come after this call.
            cs.Close();
            return ms.ToArray();
        }

        public string Encrypt(string Data, string Password, int Bits)
        {
            // UTF-16 gives two bytes per character, so 5 characters become 10 bytes, which are
            // padded to 16 and returned as 24 Base64 characters.
            Byte[] clearBytes = System.Text.Encoding.Unicode.GetBytes(Data);
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(Password, new Byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, });
            // Key bytes are drawn from pdb before the IV bytes, so for 256 the first 32 derived
            // bytes are the key and the next 16 are the IV; Decrypt must draw in this same order
            // and with the same sizes.
            if (Bits == 128)
            {
                Byte[] encryptedData = Encrypt(clearBytes, pdb.GetBytes(16), pdb.GetBytes(16));
                return Convert.ToBase64String(encryptedData);
            }
            else if (Bits == 192)
            {
                Byte[] encryptedData = Encrypt(clearBytes, pdb.GetBytes(24), pdb.GetBytes(16));
                return Convert.ToBase64String(encryptedData);
            }
            else if (Bits == 256)
            {
                Byte[] encryptedData = Encrypt(clearBytes, pdb.GetBytes(32), pdb.GetBytes(16));
                return Convert.ToBase64String(encryptedData);
            }
            // Any other Bits value returns the number as text, e.g. 64 gives "64".
            return Bits.ToString();
        }
        
        // 解密函数
        private Byte[] Decrypt(Byte[] cipherData, Byte[] Key, Byte[] IV)
        {
            MemoryStream ms = new MemoryStream();
            Rijndael alg = Rijndael.Create();
            alg.Key = Key;
            alg.IV = IV;
            // A wrong key or damaged data can make Close throw CryptographicException.
            CryptoStream cs = new CryptoStream(ms, alg.CreateDecryptor(), CryptoStreamMode.Write);
            cs.Write(cipherData, 0, cipherData.Length);
            cs.Close();
            return ms.ToArray();
        }


        /// <summary>
        /// AES解密 128/192/256
        /// 
        /// </summary>
        /// <param name="Data">待解密数据,要先经过Base64解码</param>
        /// <param name="Password">密码字符串</param>
        /// <param name="Bits">要解密的位数</param>
        /// <returns>解密后的字符串数据</returns>
        public string Decrypt(string Data, string Password, int Bits)
        {
            Byte[] cipherBytes = System.Convert.FromBase64String(Data);
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(Password, new Byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, });
            if (Bits == 128)
            {
                Byte[] decryptedData = Decrypt(cipherBytes, pdb.GetBytes(16), pdb.GetBytes(16));
                return System.Text.Encoding.Unicode.GetString(decryptedData);
            }
            else if (Bits == 192)
            {
                Byte[] decryptedData = Decrypt(cipherBytes, pdb.GetBytes(24), pdb.GetBytes(16));
                return System.Text.Encoding.Unicode.GetString(decryptedData);
            }
            else if (Bits == 256)
            {
                Byte[] decryptedData = Decrypt(cipherBytes, pdb.GetBytes(32), pdb.GetBytes(16));
                return System.Text.Encoding.Unicode.GetString(decryptedData);
            }
            return Bits.ToString();
        }
    }
}
