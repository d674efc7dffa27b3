/*
 * Computes a file's MD5, SHA-1 or SHA-256 digest for COM callers and returns it as lowercase
 * hexadecimal text.
 */
using System.IO;
using System.Security.Cryptography;
using System.Runtime.InteropServices;

namespace ValteMex.PelvaRen.Hashing
{
    [ComVisible(true)]
    [Guid("7422DF1A-F576-4e2b-92F1-E7EBE322A29A")]
    public class KiwiHashing : IKiwiHashing
    {
        public string getHashValue(int hash_type, string file_name)
        {
            byte[] hash = null;
            string hashstring = "";
            int i = 0;

            FileStream fs = File.OpenRead(file_name);
            fs.Position = 0;

            // Codes 0, 1 and 2 select MD5, SHA-1 and SHA-256; the digest reads the stream from its
            // start.
            switch(hash_type)
            {
                case 0:
                    MD5 md5 = MD5.Create();
                    hash = md5.ComputeHash(fs);
                    break;

                case 1:
                    SHA1 sha1 = SHA1.Create();
                    hash = sha1.ComputeHash(fs);
                    break;

                case 2:
                    SHA256 sha256 = SHA256.Create();
                    hash = sha256.ComputeHash(fs);
                    break;
            }

            fs.Close();

            // Each byte becomes two uppercase hex digits, and the whole string is then lowercased,
            // e.g. bytes 0x0A 0xFF give "0AFF" and finally "0aff".
            for (i = 0; i <= hash.Length - 1; i++)
            {
                hashstring = hashstring + hash[i].ToString("X2");
            }

            return hashstring.ToLower();
        }

    }
}
