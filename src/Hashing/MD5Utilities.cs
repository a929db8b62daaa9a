/*
 * Computes MD5 hashes as lowercase hex for files, byte arrays and ASCII strings, and caches file
 * hashes in a sidecar file that has the same path with an .md5 extension. WriteMd5File sets the
 * sidecar's last-write time to the data file's. GetMd5 reuses the cached hash only while the two
 * timestamps are still equal, and otherwise recomputes and rewrites it.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Shared.Hashing
{
  public static class MD5Utilities
  {
    private const string MD5_FILE_EXTENSION = "md5";

    public static void DeleteMD5File(string filepath)
    {
      // ChangeExtension replaces the existing extension, so "data.csv" maps to "data.md5", and
      // "data.csv" and "data.txt" share one sidecar.
      var md5Filepath = Path.ChangeExtension(filepath, MD5_FILE_EXTENSION);
      File.Delete(md5Filepath);
    }

    public static string GetMd5(string filepath, bool useMD5File)
    {
      try
      {
        // A missing data file gives null. Any other error, including I/O failures, is rethrown
        // with the file path attached.
        if (!File.Exists(filepath))
        {
          return null;
        }

        if (!useMD5File)
        {
          return CalcMd5FromFilepath(filepath);
        }

        var md5Filepath = Path.ChangeExtension(filepath, MD5_FILE_EXTENSION);
        if (File.Exists(md5Filepath))
        {
          var dataChangedDateTime = File.GetLastWriteTimeUtc(filepath);
          var md5FileChangedDateTime = File.GetLastWriteTimeUtc(md5Filepath);
          var dataChanged = !dataChangedDateTime.Equals(md5FileChangedDateTime);

          if (!dataChanged)
            return File.ReadAllText(md5Filepath);
        }

        return WriteMd5File(filepath);
      }
      catch (Exception ex)
      {
        throw new Exception("Error obtaining MD5 Hash for file " + filepath + ".", ex);
      }
    }

    public static string WriteMd5File(string filepath)
    {
      var dataChangedDateTime = File.GetLastWriteTimeUtc(filepath);
      var md5Filepath = Path.ChangeExtension(filepath, MD5_FILE_EXTENSION);
      var md5 = CalcMd5FromFilepath(filepath);

      File.WriteAllText(md5Filepath, md5);
      File.SetLastWriteTimeUtc(md5Filepath, dataChangedDateTime);

      return md5;
    }

    private static string CalcMd5FromFilepath(string filepath)
    {
      if (!File.Exists(filepath))
      {
        return null;
      }

      var retVal = string.Empty;
      using (var fs = File.OpenRead(filepath))
      using (var dataProvider = MD5.Create())
      {
        // BitConverter gives "AB-CD-…"; removing the dashes and lowercasing leaves 32 hex
        // characters.
        retVal = BitConverter.ToString(dataProvider.ComputeHash(fs)).Replace("-", string.Empty).ToLower();
      }

      return retVal;
    }

    public static string CalcMd5FromByteArray(byte[] bytes)
    {
      string md5;

      using (var hasher = MD5.Create())
      {
        md5 = BitConverter.ToString(hasher.ComputeHash(bytes)).Replace("-", string.Empty).ToLower();
      }

      return md5;
    }

    public static string CalcMd5FromString(string toHash)
    {
      // Encoding.ASCII turns characters outside ASCII into '?', so different strings can produce
      // the same hash.
      return CalcMd5FromByteArray(Encoding.ASCII.GetBytes(toHash));
    }
  }
}
