/*
 * Encrypts and decrypts whole files with Rijndael in CBC mode, using a 256-bit key and a 256-bit
 * block. EncryptFile makes a new key and IV on each call. It writes them, each preceded by its
 * length as a 4-byte integer, ahead of the ciphertext in a file named after the input with ".enc"
 * appended. DecryptFile reads that header back to build the decryptor, then decrypts the rest of
 * the file. Both methods stream in block-sized chunks and report the outcome only as a bool.
 */
using System;
using System.Windows;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace FileSecurityLib
{
    public class FileSecurity
    {
        public FileSecurity()
        { 
            
        }

        /// <summary>
        /// Any exception yields false, and the output file may already exist by then, because it is
        /// created before the input is opened.
        /// </summary>
        public bool EncryptFile(string file, string inPath)
        {
            // create instance of rijndael

            try
            {
                RijndaelManaged rijndael = new RijndaelManaged();
                rijndael.KeySize = 256;
                // A 256-bit block makes the IV 32 bytes, the same length as the key.
                rijndael.BlockSize = 256;
                rijndael.Mode = CipherMode.CBC;

                // generate key
                rijndael.GenerateKey();
                rijndael.GenerateIV();

                ICryptoTransform Encryptor = rijndael.CreateEncryptor();

                byte[] keyLen = new byte[4];
                byte[] ivLen = new byte[4];

                int keyLenInt = rijndael.Key.Length;
                keyLen = BitConverter.GetBytes(keyLenInt);
                int ivLenInt = rijndael.IV.Length;
                ivLen = BitConverter.GetBytes(ivLenInt);
                // inPath is joined by plain concatenation, so it must end with its own separator:
                // "C:\out\" and "C:\in\a.txt" give "C:\out\a.txt.enc".
                var encPath = inPath + Path.GetFileName(file) + ".enc";

                // The header holds the key length, the IV length, the key and the IV; with 32-byte
                // values the ciphertext starts at offset 72.
                using (FileStream fStream = new FileStream(encPath, FileMode.Create))
                {
                    // write key and iv
                    fStream.Write(keyLen, 0, 4);
                    fStream.Write(ivLen, 0, 4);
                    fStream.Write(rijndael.Key, 0, keyLenInt);
                    fStream.Write(rijndael.IV, 0, ivLenInt);
                    using (CryptoStream cStream = new CryptoStream(fStream, Encryptor, CryptoStreamMode.Write))
                    {
                        int bytesRead = 0;
                        int blockSizeBytes = rijndael.BlockSize / 8;
                        byte[] data = new byte[blockSizeBytes];
                        using (FileStream origStream = new FileStream(file, FileMode.Open))
                        {
                            do
                            {
                                // DoEvents pumps the Windows Forms message queue so a caller on
                                // the UI thread stays responsive during long files.
                                Application.DoEvents();
                                bytesRead = origStream.Read(data, 0, blockSizeBytes);
                                Application.DoEvents();
                                cStream.Write(data, 0, bytesRead);

                            } while (bytesRead != 0);
                            // FlushFinalBlock pads and encrypts the last partial block; without it
                            // the tail of the input would be missing from the output.
                            cStream.FlushFinalBlock();
                        }
                    }
                }
                return true;
            }
            catch 
            {

                return false;
            }
        }
        public bool DecryptFile(string file, string outPath)
        {
            try
            {
                // create instance of rijndael
                RijndaelManaged rijndael = new RijndaelManaged();
                rijndael.KeySize = 256;
                rijndael.BlockSize = 256;
                rijndael.Mode = CipherMode.CBC;

                byte[] keyLen = new byte[4];
                byte[] ivLen = new byte[4];

                // The output name is the input name minus its last extension: "C:\in\a.txt.enc"
                // gives "a.txt", which is appended directly to outPath.
                int startFileName = file.LastIndexOf("\\") + 1;
                string outFile = outPath + file.Substring(startFileName, file.LastIndexOf(".") - startFileName);

                using (FileStream fStream = new FileStream(file, FileMode.Open))
                {
                    fStream.Seek(0, SeekOrigin.Begin);
                    fStream.Read(keyLen, 0, 4);
                    fStream.Seek(4, SeekOrigin.Begin);
                    fStream.Read(ivLen, 0, 4);

                    // BitConverter uses the machine's byte order, so this reading matches what
                    // GetBytes wrote on the same architecture.
                    int keyLenInt = BitConverter.ToInt32(keyLen, 0);
                    int ivLenInt = BitConverter.ToInt32(ivLen, 0);
                    // The ciphertext starts after 8 length bytes plus the key and IV, for example
                    // 8 + 32 + 32 = 72.
                    int FStreamPos = keyLenInt + ivLenInt + 8;
                    int FStreamLen = Convert.ToInt32(fStream.Length);

                    byte[] key = new byte[keyLenInt];
                    byte[] iv = new byte[ivLenInt];

                    // read key and iv
                    fStream.Seek(8, SeekOrigin.Begin);
                    fStream.Read(key, 0, keyLenInt);
                    fStream.Seek(8 + keyLenInt, SeekOrigin.Begin);
                    fStream.Read(iv, 0, ivLenInt);

                    // The key and IV come from the file, and BlockSize was set to 256 above so
                    // that a 32-byte IV is accepted.
                    ICryptoTransform Decryptor = rijndael.CreateDecryptor(key, iv);
                    using (FileStream fDstream = new FileStream(outFile, FileMode.Create))
                    {
                        int bytesRead = 0;
                        int blockSizeBytes = rijndael.BlockSize / 8;
                        byte[] data = new byte[blockSizeBytes];
                        fStream.Seek(FStreamPos, SeekOrigin.Begin);
                        using (CryptoStream cDstream = new CryptoStream(fDstream, Decryptor, CryptoStreamMode.Write))
                        {
                            
                            do
                            {
                                Application.DoEvents();
                                bytesRead = fStream.Read(data, 0, blockSizeBytes);
                                Application.DoEvents();
                                cDstream.Write(data, 0, bytesRead);
                            } while (bytesRead != 0);
                            // This call decrypts the last block and strips the padding; a wrong
                            // key or altered data throws here, and the catch turns that into
                            // false.
                            cDstream.FlushFinalBlock();
                        }
                    }
                }
                return true;
            }
            catch
            {

                return false;
            }
        }
    }
}
