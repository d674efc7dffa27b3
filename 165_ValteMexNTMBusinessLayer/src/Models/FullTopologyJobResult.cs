/*
 * Carries the full topology job's result path and a password that is kept only in encrypted form.
 * SetPassword encrypts the text with NTMCryptoHelper and stores the UTF-8 bytes of the encrypted
 * string, and GetPassword reverses both steps.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.Text;
using ValteMex.NTM.Security;

namespace ValteMex.NTM.BusinessLayer.Models
{
    [Serializable]
    [DataContract(Name = "FullTopologyJobResult", Namespace = "http://www.valtemex.com/NTM/DataContract/2012/03")]
    public class FullTopologyJobResult
    {
        [DataMember(Name = "FullPath")]
        public string FullPath { get; set; }

        /// <summary>
        /// The private setter makes callers go through SetPassword; an empty array stands for no
        /// password.
        /// </summary>
        [DataMember(Name = "Password")]
        public byte[] Password { get; private set; }

        public FullTopologyJobResult(string path, string password)
        {
            FullPath = path;
            SetPassword(password);
        }

        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public FullTopologyJobResult() : this(string.Empty, string.Empty) { }
  
        public void SetPassword(string password)
        {
            // Null and empty input are both stored as an empty array, which GetPassword turns back
            // into an empty string, not null.
            if(string.IsNullOrEmpty(password))
            {
                Password = new byte[0];
                return;
            }

            var crypto = new NTMCryptoHelper();
            var encPass = crypto.Encrypt(password);
            Password = Encoding.UTF8.GetBytes(encPass);
        }

        public string GetPassword()
        {
            if( Password.Length == 0 )
            {
                return string.Empty;
            }

            var crypto = new NTMCryptoHelper();
            var encPass = Encoding.UTF8.GetString(Password);
            var pass = crypto.Decrypt(encPass);
            return pass;
        }
    }
}
