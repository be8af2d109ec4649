/*
 * Downloads a Java runtime zip for the running OS architecture into a uniquely named temp file,
 * reporting status and progress as it goes. It then replaces the target directory with the zip's
 * unpacked contents. The temp file is removed whether or not these steps succeed.
 */
using Prestarter.Helpers;

namespace Prestarter.Downloaders
{
    internal class StaticJavaDownloader : IRuntimeDownloader
    {
        private readonly string x64Url;
        private readonly string x86Url;

        public StaticJavaDownloader(string x64Url, string x86Url)
        {
            this.x64Url = x64Url;
            this.x86Url = x86Url;
        }

        public void Download(string javaPath, IUIReporter reporter)
        {
            // The choice follows the OS bitness, not the process bitness, so a 32-bit process on
            // 64-bit Windows still gets the x64 URL.
            var url = System.Environment.Is64BitOperatingSystem ? this.x64Url : this.x86Url;

            if (string.IsNullOrWhiteSpace(url))
            {
                throw new System.Exception("Static Java URL is not configured for current architecture");
            }

            var name = this.GetName();
            // The GUID in N format gives 32 hex digits without dashes, so separate runs never
            // share a temp file.
            var tempPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), string.Format("prestarter-java-{0:N}.zip", System.Guid.NewGuid()));

            reporter.SetStatus(string.Format(I18n.DownloadingStatus, name));
            reporter.SetProgress(0);
            reporter.SetProgressBarState(ProgressBarState.Progress);

            try
            {
                using (var tempFile = new System.IO.FileStream(tempPath, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None))
                {
                    SharedHttpClient.Download(url, tempFile, reporter.SetProgress);
                }

                reporter.SetProgressBarState(ProgressBarState.Marqee);

                // An existing runtime is deleted recursively before unpacking, so files from the
                // old version don't remain beside the new ones.
                if (System.IO.Directory.Exists(javaPath))
                {
                    reporter.SetStatus(I18n.DeletingOldJavaStatus);
                    System.IO.Directory.Delete(javaPath, true);
                }

                reporter.SetStatus(string.Format(I18n.UnpackingStatus, name));
                System.IO.Directory.CreateDirectory(javaPath);

                DownloaderHelper.UnpackZip(tempPath, javaPath, true);
            }
            finally
            {
                System.IO.File.Delete(tempPath);
            }
        }

        public string GetName()
        {
            return System.Environment.Is64BitOperatingSystem ? "Static Java Runtime (x86_64)" : "Static Java Runtime (x86)";
        }

        public string GetDirectoryPrefix()
        {
            return "static-runtime";
        }
    }
}
