using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;


namespace ValteMex.NTM.Data
{

    class EncryptionDecryption
    {

        private static String Key_Value = "PLACEHOLDER_KEY_";


        // performs the actual encryption of a given string
        internal static string Encrypt_String_AES(string PlainText)
        {
            string outStr = string.Empty;                       // Encrypted string to return
            string key = null;                                  // key is the base64 form of Key_Value
            

            byte[] iv = new byte[16];             //  Creates a 16 length byte array
            key = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(Key_Value)); // converts the 16 char Key_Value to its base64 form




            if (!string.IsNullOrEmpty(PlainText))
            {

                using (AesCryptoServiceProvider provider = new AesCryptoServiceProvider())
                {
                    provider.Key = Convert.FromBase64String(key);       // converts the base64 string to byte array for encrypted key
                    provider.IV = iv;                                   // all-zero IV

                    outStr = Convert.ToBase64String(Encrypt_ASE_Algorithm(Encoding.UTF8.GetBytes(PlainText), provider.Key, provider.IV));   // converts the below encrypted byte array back to a base64 string as outStr
                }
            }

            return outStr;
        }


        // performs the encryption of a byte array using a SimetricAlgorithm key and iv
        // simetric algorithm is a shared secret-key algorithm, input is a byte array, key is a byte array, iv is also byte array, this Algorithm returns a byte array 
        private static byte[] Encrypt_ASE_Algorithm(byte[] inputBytes, byte[] key, byte[] iv)
        {
            using (AesCryptoServiceProvider provider = new AesCryptoServiceProvider())
            {
                provider.Key = key;
                provider.IV = iv;

                
                using (ICryptoTransform icTransformProv = provider.CreateEncryptor(provider.Key, provider.IV))       //  icTransformProv is an object allowing transformation (full and partial block transform) and a property of CanReuseTransform
                {
                    using (MemoryStream inStream = new MemoryStream())                       // Memory stream collects the encrypted output bytes
                    {
                        using (CryptoStream encStream = new CryptoStream(inStream, icTransformProv, CryptoStreamMode.Write)) // CryptoStream is the in-process stream that connects the Target stream to the current cryptographic transformation needed
                        {
                            encStream.Write(inputBytes, 0, inputBytes.Length);
                            encStream.FlushFinalBlock();
                            return inStream.ToArray();
                        }
                    }
                }
            }
        }

        

        internal static string Decrypt_String_AES(string encryptedString)
        {
            string outStr = string.Empty;                       // Decrypted string to return
            string key = null;                                  // key is the base64 form of Key_Value
            

            byte[] iv = new byte[16];             //  Creates a 16 length empty byte array
            key = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(Key_Value));


            if (!string.IsNullOrEmpty(encryptedString))
            {
                using (var provider = new AesCryptoServiceProvider())
                {
                    provider.Key = Convert.FromBase64String(key);       // converts the base64 string to byte array for encrypted key
                    provider.IV = iv;

                    byte[] decryptedBytes = Decrypt_ASE_Algorithm(Convert.FromBase64String(encryptedString), provider.Key, provider.IV);
                    outStr = Encoding.UTF8.GetString(decryptedBytes);
                }
               
            }

            return outStr;
        }

        private static byte[] Decrypt_ASE_Algorithm(byte[] inputBytes, byte[] key, byte[] iv)
        {
            using (AesCryptoServiceProvider provider = new AesCryptoServiceProvider())
            {
                provider.Key = key;
                provider.IV = iv;

                using (ICryptoTransform transform = provider.CreateDecryptor(provider.Key, provider.IV))   //  transform is an object allowing transformation (full and partial block transform) and a property of CanReuseTransform
                {

                    using (MemoryStream inStream = new MemoryStream(inputBytes))
                    {
                        using (CryptoStream decStream = new CryptoStream(inStream, transform, CryptoStreamMode.Read))
                        {
                            byte[] rawBytes = new byte[inputBytes.Length];

                            int totalDecrypted = 0;
                            int bytesRead;
                            while ((bytesRead = decStream.Read(rawBytes, totalDecrypted, rawBytes.Length - totalDecrypted)) > 0)
                            {
                                totalDecrypted += bytesRead;
                            }

                            return rawBytes.Take(totalDecrypted).ToArray();
                        }
                    }
                }
            }
        }
    }
}
