/*
 * Wraps SharpZipLib to pack a single file, plus an optional "CheckSum" entry, into a zip with a
 * chosen extension, and to read such archives back by extracting entries beside the archive,
 * loading them into an in-memory dictionary, or probing for encryption or a checksum entry.
 * Methods marked Obsolete accept a password, while the "2" variants take none. The read methods
 * catch their errors, log them through the shared static logger and report failure as false or
 * null; only a null path throws. AddFileToZip writes the "CheckSum" entry that
 * IsPasswordProtectedFile2 looks for by name.
 */
using ICSharpCode.SharpZipLib.Zip;
using ValteMex.Logging;
using System;
using System.Collections.Generic;
using System.IO;

namespace ValteMex.NTM.NAIntegrationLogic.Helpers;

public static class ArchiveHelper
{
  /// <summary>
  /// Shared by every method's catch block to log failures instead of rethrowing them.
  /// </summary>
  private static Log log = new Log();

  /// <summary>
  /// The zip is written first to "&lt;dir&gt;\&lt;name&gt;.tmp" and only then renamed, so the
  /// target never holds a half-written archive. Example: "C:\maps\a.ntmmap" with extension
  /// ".ntmmap" and deleteOriginalFile true is zipped to "C:\maps\a.tmp", the original is deleted,
  /// and the temp file is moved back to "C:\maps\a.ntmmap".
  /// </summary>
  public static void AddFileToZip(string filePath, byte[] checksum, bool deleteOriginalFile, string fileExtension)
  {
    if (filePath == null)
      throw new ArgumentNullException(nameof (filePath));
    string tempFilePath = string.Format("{0}\\{1}{2}", Path.GetDirectoryName(filePath), Path.GetFileNameWithoutExtension(filePath), ".tmp");
    using (FileStream baseOutputStream = File.Create(tempFilePath))
    {
      using (ZipOutputStream zipOutputStream = new ZipOutputStream(baseOutputStream))
      {
        using (FileStream fileStream = File.OpenRead(filePath))
        {
          // The whole source file is held in one buffer sized to its length, so memory use grows
          // with file size.
          byte[] buffer = new byte[fileStream.Length];
          fileStream.Read(buffer, 0, buffer.Length);
          // The entry is named by the bare file name and stamped with the file's last write time.
          zipOutputStream.PutNextEntry(new ZipEntry(Path.GetFileName(filePath))
          {
            DateTime = File.GetLastWriteTime(filePath)
          });
          zipOutputStream.Write(buffer, 0, buffer.Length);
          // The checksum entry is optional and reuses the source file's timestamp; its presence is
          // what IsPasswordProtectedFile2 reports.
          if (checksum != null)
          {
            zipOutputStream.PutNextEntry(new ZipEntry("CheckSum")
            {
              DateTime = File.GetLastWriteTime(filePath)
            });
            zipOutputStream.Write(checksum, 0, checksum.Length);
          }
          // Finish writes the zip's central directory; without it the archive would be unreadable.
          zipOutputStream.Finish();
          fileStream.Close();
        }
      }
    }
    // Deletion runs only after every stream is disposed, so the source has been fully read and the
    // move can take over its name when the extensions match.
    if (deleteOriginalFile)
      File.Delete(filePath);
    File.Move(tempFilePath, tempFilePath.Replace(".tmp", fileExtension));
  }

  /// <summary>
  /// Extracts every entry into the archive's own directory and returns false only if an exception
  /// occurred. A missing archive returns true with nothing extracted, and files written before a
  /// failure stay on disk.
  /// </summary>
  [Obsolete("Use ExtractFileFromZip2")]
  public static bool ExtractFileFromZip(string filePath, string password)
  {
    if (filePath == null)
      throw new ArgumentNullException(nameof (filePath));
    bool extracted = true;
    try
    {
      if (File.Exists(filePath))
      {
        string directoryName = Path.GetDirectoryName(filePath);
        using (FileStream baseInputStream = File.OpenRead(filePath))
        {
          using (ZipInputStream zipInputStream = new ZipInputStream(baseInputStream))
          {
            // A null or empty password leaves the stream in unencrypted mode.
            if (!string.IsNullOrEmpty(password))
              zipInputStream.Password = password;
            ZipEntry nextEntry;
            while ((nextEntry = zipInputStream.GetNextEntry()) != null)
            {
              string path = Path.Combine(directoryName, nextEntry.Name);
              // Entries that resolve outside the archive's directory are skipped. Example: with
              // the archive in "C:\maps", entry "..\a.txt" resolves to "C:\a.txt", which does not
              // start with "C:\maps\".
              if (!ArchiveHelper.IsInsideDirectory(directoryName, path))
                continue;
              if (nextEntry.IsFile)
              {
                // Existing files are never overwritten, and entries with an empty name are
                // ignored.
                if (nextEntry.Name != string.Empty && !File.Exists(path))
                {
                  using (FileStream fileStream = File.Create(path))
                  {
                    // Copies the current entry in 2048-byte chunks until Read returns 0, which
                    // marks the end of that entry.
                    byte[] buffer = new byte[2048];
                    while (true)
                    {
                      int count = zipInputStream.Read(buffer, 0, buffer.Length);
                      if (count > 0)
                        fileStream.Write(buffer, 0, count);
                      else
                        break;
                    }
                    fileStream.Close();
                  }
                }
              }
              else if (nextEntry.IsDirectory && !Directory.Exists(path))
                Directory.CreateDirectory(path);
            }
            zipInputStream.Close();
          }
        }
      }
    }
    catch (Exception ex)
    {
      ArchiveHelper.log.ErrorFormat("Error on extracting file from ZIP. Error: {0}", ex.ToString());
      extracted = false;
    }
    return extracted;
  }

  /// <summary>
  /// Reads each file entry into memory, keyed by entry name. A missing archive gives an empty
  /// dictionary, and any error gives null, including a duplicate entry name, because Dictionary.Add
  /// throws on it.
  /// </summary>
  [Obsolete("Use GetZippedFileBytes2")]
  public static IDictionary<string, byte[]> GetZipedFilesBytes(string filePath, string password)
  {
    if (filePath == null)
      throw new ArgumentNullException(nameof (filePath));
    Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
    try
    {
      if (File.Exists(filePath))
      {
        using (FileStream baseInputStream = File.OpenRead(filePath))
        {
          using (ZipInputStream zipInputStream = new ZipInputStream(baseInputStream))
          {
            if (!string.IsNullOrEmpty(password))
              zipInputStream.Password = password;
            ZipEntry nextEntry;
            while ((nextEntry = zipInputStream.GetNextEntry()) != null)
            {
              if (nextEntry.IsFile && nextEntry.Name != string.Empty)
              {
                using (MemoryStream memoryStream = new MemoryStream())
                {
                  byte[] buffer = new byte[2048];
                  while (true)
                  {
                    int count = zipInputStream.Read(buffer, 0, buffer.Length);
                    if (count > 0)
                      memoryStream.Write(buffer, 0, count);
                    else
                      break;
                  }
                  files.Add(nextEntry.Name, memoryStream.ToArray());
                  memoryStream.Close();
                }
              }
            }
            zipInputStream.Close();
          }
        }
      }
    }
    catch (Exception ex)
    {
      ArchiveHelper.log.ErrorFormat("Error on getting zipped files from ZIP. Error: {0}", ex.ToString());
      files = null;
    }
    return files;
  }

  /// <summary>
  /// Same as GetZipedFilesBytes but with no password support; the 2048-byte buffer is reused across
  /// all entries.
  /// </summary>
  public static IDictionary<string, byte[]> GetZipedFilesBytes2(string filePath)
  {
    if (filePath == null)
      throw new ArgumentNullException(nameof (filePath));
    Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
    try
    {
      if (File.Exists(filePath))
      {
        using (FileStream baseInputStream = File.OpenRead(filePath))
        {
          using (ZipInputStream zipInputStream = new ZipInputStream(baseInputStream))
          {
            ZipEntry nextEntry;
            byte[] buffer = new byte[2048];
            while ((nextEntry = zipInputStream.GetNextEntry()) != null)
            {
              if (nextEntry.IsFile && nextEntry.Name != string.Empty)
              {
                using (MemoryStream memoryStream = new MemoryStream())
                {
                  while (true)
                  {
                    int count = zipInputStream.Read(buffer, 0, buffer.Length);
                    if (count > 0)
                      memoryStream.Write(buffer, 0, count);
                    else
                      break;
                  }
                  files.Add(nextEntry.Name, memoryStream.ToArray());
                  memoryStream.Close();
                }
              }
            }
            zipInputStream.Close();
          }
        }
      }
    }
    catch (Exception ex)
    {
      ArchiveHelper.log.ErrorFormat("Error on getting zipped files from ZIP. Error: {0}", ex.ToString());
      files = null;
    }
    return files;
  }

  /// <summary>
  /// Reports only whether the first entry is encrypted; a ZipException counts as not protected,
  /// while other exceptions, such as a missing file, propagate.
  /// </summary>
  [Obsolete("Use IsPasswordProtectedFile2")]
  public static bool IsPasswordProtectedFile(string filePath)
  {
    using (FileStream baseInputStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
    {
      using (ZipInputStream zipInputStream = new ZipInputStream(baseInputStream))
      {
        try
        {
          return zipInputStream.GetNextEntry().IsCrypted;
        }
        catch (ZipException ex)
        {
          return false;
        }
      }
    }
  }

  /// <summary>
  /// Returns true when any entry is named "CheckSum", compared case-insensitively, as AddFileToZip
  /// writes when given a checksum; entry encryption is not inspected. Running out of entries or a
  /// ZipException gives false, and other exceptions propagate.
  /// </summary>
  public static bool IsPasswordProtectedFile2(string filePath)
  {
    try
    {
      using (FileStream baseInputStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
      {
        using (ZipInputStream zipInputStream = new ZipInputStream(baseInputStream))
        {
          ZipEntry nextEntry;
          do
          {
            nextEntry = zipInputStream.GetNextEntry();
            if (nextEntry == null)
              return false;
          }
          while (!nextEntry.Name.Equals("CheckSum", StringComparison.InvariantCultureIgnoreCase));
          return true;
        }
      }
    }
    catch (ZipException ex)
    {
    }
    return false;
  }

  /// <summary>
  /// Both paths are made absolute before comparing, and a trailing separator is added to the base
  /// so that "C:\maps" does not match "C:\maps2\x". An empty base means the current directory, and
  /// the comparison ignores case.
  /// </summary>
  private static bool IsInsideDirectory(string baseDirectory, string path)
  {
    string basePath = Path.GetFullPath(string.IsNullOrEmpty(baseDirectory) ? "." : baseDirectory);
    if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
      basePath += Path.DirectorySeparatorChar.ToString();
    return Path.GetFullPath(path).StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
  }

  /// <summary>
  /// Sets the password, opens the first entry and reads one byte; any exception counts as a wrong
  /// password. Disposing the zip stream also closes the file stream it wraps.
  /// </summary>
  [Obsolete("Use ValidateFilePassword2")]
  public static bool ValidateFilePassword(string filePath, string password)
  {
    using (ZipInputStream zipInputStream = new ZipInputStream(File.OpenRead(filePath)))
    {
      try
      {
        zipInputStream.Password = password;
        zipInputStream.GetNextEntry();
        zipInputStream.ReadByte();
        return true;
      }
      catch
      {
        return false;
      }
    }
  }
}
