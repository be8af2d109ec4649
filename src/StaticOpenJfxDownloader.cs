/*
 * Downloads a static OpenJFX zip for the OS architecture into a temp file while checking it
 * against a built-in SHA-256 value. It then unpacks the zip into the given runtime directory.
 * Unlike the Java runtime step, this one neither deletes nor creates the target directory first,
 * so the files are written into whatever is already at javaPath. The temp file is removed in every
 * case.
 */
using Prestarter.Helpers;

namespace Prestarter.Downloaders
{
    internal class StaticOpenJfxDownloader : IRuntimeDownloader
    {
        private readonly string x64Url;
        private readonly string x86Url;

        // SHA256 checksums of the static OpenJFX zip files
        private const string x64Checksum = "503028499d0a935b721be1e682ac103e1919f80f3ec731f25501ce172b36b9b9";
        private const string x86Checksum = "fcc52b66b74aed6b9c9252ee55f9eb39f9eabe3d0a712f2dd165554a35fccbb6";

        public StaticOpenJfxDownloader(string x64Url, string x86Url)
        {
            this.x64Url = x64Url;
            this.x86Url = x86Url;
        }

        public void Download(string javaPath, IUIReporter reporter)
        {
            var url = System.Environment.Is64BitOperatingSystem ? this.x64Url : this.x86Url;
            // The URL and the expected checksum are picked by the same bitness test, so each
            // architecture's zip is compared with its own value.
            var checksum = System.Environment.Is64BitOperatingSystem ? x64Checksum : x86Checksum;

            if (string.IsNullOrWhiteSpace(url))
            {
                throw new System.Exception("Static OpenJFX URL is not configured for current architecture");
            }

            var name = this.GetName();
            var tempPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), string.Format("prestarter-openjfx-{0:N}.zip", System.Guid.NewGuid()));

            reporter.SetStatus(string.Format(I18n.DownloadingStatus, name));
            reporter.SetProgress(0);
            reporter.SetProgressBarState(ProgressBarState.Progress);

            try
            {
                using (var tempFile = new System.IO.FileStream(tempPath, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None))
                {
                    // The hash object is disposed right after the download, before the file stream
                    // closes and unpacking begins.
                    using (var sha256 = System.Security.Cryptography.SHA256.Create())
                    {
                        SharedHttpClient.DownloadWithHash(url, checksum, sha256, tempFile, reporter.SetProgress);
                    }
                }

                reporter.SetProgressBarState(ProgressBarState.Marqee);
                reporter.SetStatus(string.Format(I18n.UnpackingStatus, name));

                DownloaderHelper.UnpackZip(tempPath, javaPath, true);
            }
            finally
            {
                System.IO.File.Delete(tempPath);
            }
        }

        public string GetName()
        {
            // The two architectures carry different OpenJFX major versions in their display names.
            return System.Environment.Is64BitOperatingSystem ? "Static OpenJFX 21 (x86_64)" : "Static OpenJFX 17 (x86)";
        }

        public string GetDirectoryPrefix()
        {
            return "static-openjfx";
        }
    }
}
