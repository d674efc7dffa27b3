/*
 * Encrypts and decrypts strings with AES, taking key material from stored credentials:
 * "DefaultKey" supplies the key and "DefaultInitialVector" the IV, each kept as base64 in the
 * credential's password. Password overloads keep the stored IV but derive the key by writing the
 * password's bytes over the front of the stored key. Text encrypted through one overload decrypts
 * only through the matching one, since key and IV must be the same. A SHA-1 helper produces the
 * checksums stored beside archived files.
 */
using ICSharpCode.SharpZipLib.Zip;
using ValteMex.NTM.Security.Credentials;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace ValteMex.NTM.NAIntegrationLogic.Helpers;

public static class EncryptionHelper
{
  /// <summary>
  /// Returns an array the length of the stored key that starts with the password's UTF-8 bytes, the
  /// remainder coming from the first BlockCopy of the stored key. A password longer than the stored
  /// key makes the copy count negative and BlockCopy throws.
  /// </summary>
  private static byte[] GetStrongKey(string password)
  {
    byte[] bytes = Encoding.UTF8.GetBytes(password);
    byte[] byteKey = EncryptionHelper.GetByteKey("DefaultKey");
    byte[] dst = new byte[byteKey.Length];
    Buffer.BlockCopy(byteKey, bytes.Length, dst, 0, byteKey.Length - bytes.Length);
    Buffer.BlockCopy(bytes, 0, dst, 0, bytes.Length);
    return dst;
  }

  /// <summary>
  /// Reads the named credential on every call and decodes its password from base64; nothing is
  /// cached.
  /// </summary>
  private static byte[] GetByteKey(string keyName)
  {
    ManagedCredential managedCredential = new ManagedCredential(keyName);
    managedCredential.Read();
    return Convert.FromBase64String(managedCredential.Password);
  }

  public static byte[] EncryptStringToBytes(string plainText)
  {
    byte[] byteKey1 = EncryptionHelper.GetByteKey("DefaultInitialVector");
    byte[] byteKey2 = EncryptionHelper.GetByteKey("DefaultKey");
    return EncryptionHelper.EncryptStringToBytes(byteKey1, byteKey2, plainText);
  }

  /// <summary>
  /// The cap keeps the derived key within 32 bytes, the largest AES key size. Example: 10 ASCII
  /// characters make 10 bytes and pass, while 11 three-byte UTF-8 characters make 33 bytes and are
  /// rejected.
  /// </summary>
  public static byte[] EncryptStringToBytes(string plainText, string password)
  {
    if (password == null)
      throw new ArgumentNullException(nameof (password));
    if (Encoding.UTF8.GetBytes(password).Length > 32)
      throw new ArgumentException("password is to big, maxLength <= 32");
    return EncryptionHelper.EncryptStringToBytes(EncryptionHelper.GetByteKey("DefaultInitialVector"), EncryptionHelper.GetStrongKey(password), plainText);
  }

  public static byte[] EncryptStringToBytes(
    byte[] initialVector,
    byte[] key,
    string plainText)
  {
    // Empty arrays and empty text are rejected with ArgumentNullException just like nulls. An
    // invalid AES key or IV length makes the setters throw a CryptographicException.
    if (initialVector == null || initialVector.Length == 0)
      throw new ArgumentNullException(nameof (initialVector));
    if (key == null || key.Length == 0)
      throw new ArgumentNullException(nameof (key));
    if (plainText == null || plainText.Length <= 0)
      throw new ArgumentNullException(nameof (plainText));
    byte[] array;
    using (AesCryptoServiceProvider cryptoServiceProvider = new AesCryptoServiceProvider())
    {
      cryptoServiceProvider.Key = key;
      cryptoServiceProvider.IV = initialVector;
      ICryptoTransform encryptor = cryptoServiceProvider.CreateEncryptor(cryptoServiceProvider.Key, cryptoServiceProvider.IV);
      using (MemoryStream baseStream = new MemoryStream())
      {
        using (CryptoStream cryptoStream = new CryptoStream(baseStream, encryptor, CryptoStreamMode.Write))
        {
          // Disposing the writer flushes it and closes the CryptoStream, which writes the final
          // padded block, so ToArray has to come after the writer's using block;
          // MemoryStream.ToArray still works once the stream is closed.
          using (StreamWriter streamWriter = new StreamWriter(cryptoStream))
            streamWriter.Write(plainText);
          array = baseStream.ToArray();
        }
      }
    }
    return array;
  }

  public static string DecryptStringFromBytes(byte[] cipherText)
  {
    byte[] byteKey1 = EncryptionHelper.GetByteKey("DefaultInitialVector");
    byte[] byteKey2 = EncryptionHelper.GetByteKey("DefaultKey");
    return EncryptionHelper.DecryptStringFromBytes(byteKey1, byteKey2, cipherText);
  }

  public static string DecryptStringFromBytes(byte[] cipherText, string password)
  {
    if (password == null)
      throw new ArgumentNullException(nameof (password));
    return EncryptionHelper.DecryptStringFromBytes(EncryptionHelper.GetByteKey("DefaultInitialVector"), EncryptionHelper.GetStrongKey(password), cipherText);
  }

  /// <summary>
  /// Mirrors the encrypt overload. A wrong key or IV usually fails at padding removal with a
  /// CryptographicException rather than returning garbage text.
  /// </summary>
  public static string DecryptStringFromBytes(byte[] initialVector, byte[] key, byte[] cipherText)
  {
    if (initialVector == null || initialVector.Length == 0)
      throw new ArgumentNullException(nameof (initialVector));
    if (key == null || key.Length == 0)
      throw new ArgumentNullException(nameof (key));
    if (cipherText == null || cipherText.Length == 0)
      throw new ArgumentNullException(nameof (cipherText));
    string end;
    using (AesCryptoServiceProvider cryptoServiceProvider = new AesCryptoServiceProvider())
    {
      cryptoServiceProvider.Key = key;
      cryptoServiceProvider.IV = initialVector;
      ICryptoTransform decryptor = cryptoServiceProvider.CreateDecryptor(cryptoServiceProvider.Key, cryptoServiceProvider.IV);
      using (MemoryStream memoryStream = new MemoryStream(cipherText))
      {
        using (CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
        {
          using (StreamReader streamReader = new StreamReader(cryptoStream))
            end = streamReader.ReadToEnd();
        }
      }
    }
    return end;
  }

  /// <summary>
  /// Hashes the whole buffer and returns the 20-byte SHA-1 digest; a null buffer throws.
  /// </summary>
  public static byte[] GetSHA1Checksum(byte[] dataBuffer)
  {
    if (dataBuffer == null)
      throw new ArgumentNullException(nameof (dataBuffer));
    using (SHA1CryptoServiceProvider cryptoServiceProvider = new SHA1CryptoServiceProvider())
      return cryptoServiceProvider.ComputeHash(dataBuffer, 0, dataBuffer.Length);
  }
}
