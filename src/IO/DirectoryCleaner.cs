/*
 * Deletes the subfolders of a folder, each with everything inside, while the folder itself and its
 * own files stay. It can recurse first and can spare folders that still hold content or were
 * written after a cutoff; a null flag counts as false.
 */
using System;
using System.IO.Abstractions;
using System.Linq;

namespace Shared.IO
{
	public class DirectoryCleaner
	{
		public DirectoryCleaner() : this(new FileSystem())
		{
		}
		public DirectoryCleaner(IFileSystem fileSystem)
		{
			FileSystem = fileSystem;
		}

		private IFileSystem FileSystem { get; }

		public void Clean(DirectoryInfoBase directoryInfo, bool? recursive = false, bool? onlyIfEmpty = false, DateTime? onlyIfLastWriteBeforeUtc = null)
		{
			Clean((IDirectoryInfo)directoryInfo, recursive, onlyIfEmpty, onlyIfLastWriteBeforeUtc);
		}

		public void Clean(IDirectoryInfo directoryInfo, bool? recursive = false, bool? onlyIfEmpty = false, DateTime? onlyIfLastWriteBeforeUtc = null)
		{
			var subDirectories = directoryInfo.GetDirectories();
			foreach (var subDirectory in subDirectories)
			{
				// Read before recursing, so the age check uses the time from before this folder's
				// children were removed.
				var lastWriteTime = FileSystem.Directory.GetLastWriteTimeUtc(subDirectory.FullName);

				if (recursive.HasValue && recursive.Value)
				{
					// Recursing first lets a folder emptied by this pass count as empty below.
					Clean(subDirectory, recursive, onlyIfEmpty, onlyIfLastWriteBeforeUtc);
				}

				if (onlyIfEmpty.HasValue && onlyIfEmpty.Value &&
					(subDirectory.GetFiles().Any() || subDirectory.GetDirectories().Any()))
				{
					continue;
				}

				if (onlyIfLastWriteBeforeUtc.HasValue && lastWriteTime > onlyIfLastWriteBeforeUtc)
				{
					continue;
				}

				subDirectory.Delete(true);
			}
		}
	}
}
