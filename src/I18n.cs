/*
 * Holds user-facing status texts; the first two expect one format argument for {0}.
 */
namespace Prestarter.Helpers
{
    internal static class I18n
    {
        public const string DownloadingStatus = "Downloading {0}...";
        public const string UnpackingStatus = "Unpacking {0}...";
        public const string DeletingOldJavaStatus = "Deleting old Java...";
    }
}
