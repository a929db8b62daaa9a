/*
 * Creates a directory at the given path, behind an interface.
 */
namespace Shared.Helpers.FileSystem
{
    public interface IDirectoryCreator
    {
        void Create(string path);
    }
}
