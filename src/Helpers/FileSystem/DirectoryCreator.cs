/*
 * Creates a directory and any missing parent directories; a directory that already exists is left
 * as it is.
 */
using System.IO;

namespace Shared.Helpers.FileSystem
{
  public class DirectoryCreator : IDirectoryCreator
  {
    public void Create (string path)
    {
      Directory.CreateDirectory(path);
    }
  }
}
