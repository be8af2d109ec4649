/*
 * Extracts a zip archive into a target folder, overwriting existing files and optionally dropping
 * each entry's top folder.
 */
using System.IO;
using System.IO.Compression;

namespace Prestarter.Helpers
{
    internal static class DownloaderHelper
    {
        public static void UnpackZip(string zipPath, string targetPath, bool skipFirstDirectory)
        {
            using (var archive = ZipFile.OpenRead(zipPath))
            {
                foreach (var entry in archive.Entries)
                {
                    // "jdk/bin/java" becomes "bin/java"; a name without '/' stays whole, since
                    // IndexOf gives -1.
                    var name = skipFirstDirectory ? entry.FullName.Substring(entry.FullName.IndexOf('/') + 1) : entry.FullName;
                    var path = Path.Combine(targetPath, name);
                    Directory.CreateDirectory(Path.GetDirectoryName(path));

                    // Folder entries have an empty Name, so they only get their folder created.
                    if (entry.Name.Length > 0)
                    {
                        entry.ExtractToFile(path, true);
                    }
                }
            }
        }
    }
}
