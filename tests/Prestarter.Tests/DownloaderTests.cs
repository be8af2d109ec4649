/*
 * Runs the downloaders against a local HttpListener that answers the root path with a small
 * in-memory zip and every other path with 404. The class doubles as the UI reporter and keeps only
 * the last progress value. Tests cover failover to a second source that replaces an old runtime,
 * the combined error when both sources fail, an OpenJFX download failing its checksum, and
 * upper-case checksums.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Prestarter.Downloaders;
using Xunit;

namespace Prestarter.Tests
{
    public class DownloaderTests : IUIReporter, IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        /// <summary>
        /// A fresh random folder per test, since xUnit builds a new instance for each test.
        /// </summary>
        private readonly string javaPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly string url;
        private readonly byte[] zip;
        private double progress;

        public DownloaderTests()
        {
            // One file under a top-level jdk folder; expecting bin/java later shows that folder
            // gets stripped.
            var stream = new MemoryStream();
            using (var archive = new ZipArchive(stream, ZipArchiveMode.Create))
            using (var writer = new StreamWriter(archive.CreateEntry("jdk/bin/java").Open()))
            {
                writer.Write("java");
            }

            // Read after the using block, so disposing the archive has written the whole zip;
            // ToArray still works on the closed stream.
            this.zip = stream.ToArray();
            // Next excludes its upper bound, giving a port from 20000 to 59999.
            this.url = string.Format("http://127.0.0.1:{0}/", new Random().Next(20000, 60000));
            this.listener.Prefixes.Add(this.url);
            this.listener.Start();
            _ = this.Serve();
        }

        [Fact]
        public void JavaFailsOverAndReplacesOldRuntime()
        {
            Directory.CreateDirectory(this.javaPath);
            File.WriteAllText(Path.Combine(this.javaPath, "stale"), "old");
            new FailoverDownloader(new StaticJavaDownloader(this.url + "missing", this.url + "missing"), new StaticJavaDownloader(this.url, this.url)).Download(this.javaPath, this);
            Assert.Equal("java", File.ReadAllText(Path.Combine(this.javaPath, "bin", "java")));
            Assert.False(File.Exists(Path.Combine(this.javaPath, "stale")));
            // Ends at 1 because the listener sends a Content-Length, so the last chunk reports
            // done over length.
            Assert.Equal(1, this.progress);
        }

        [Fact]
        public void AllSourcesFailingNamesEachError()
        {
            var downloader = new FailoverDownloader(new StaticJavaDownloader("", ""), new StaticJavaDownloader(this.url + "missing", this.url + "missing"));
            var message = Assert.Throws<Exception>(() => downloader.Download(this.javaPath, this)).Message;
            Assert.Contains(": Static Java URL is not configured", message);
            // EnsureSuccessStatusCode's message for a 404 contains this text.
            Assert.Contains("success: 404", message);
        }

        [Fact]
        public void OpenJfxWithWrongChecksumIsNotUnpacked()
        {
            var downloader = new StaticOpenJfxDownloader(this.url, this.url);
            Assert.Contains("Checksum mismatch", Assert.Throws<Exception>(() => downloader.Download(this.javaPath, this)).Message);
            // No folder means the checksum failed before anything was unpacked.
            Assert.False(Directory.Exists(this.javaPath));
        }

        [Fact]
        public void DownloadWithHashAcceptsUpperCaseChecksum()
        {
            // BitConverter gives upper-case hex, so this exercises the case-insensitive
            // comparison.
            var checksum = BitConverter.ToString(SHA256.Create().ComputeHash(this.zip)).Replace("-", string.Empty);
            var output = new MemoryStream();
            SharedHttpClient.DownloadWithHash(this.url, checksum, SHA256.Create(), output, value => { });
            Assert.Equal(this.zip, output.ToArray());
        }

        void IUIReporter.SetStatus(string status)
        {
        }

        void IUIReporter.SetProgress(double progress)
        {
            this.progress = progress;
        }

        void IUIReporter.SetProgressBarState(ProgressBarState state)
        {
        }

        public void Dispose()
        {
            this.listener.Close();
        }

        private async Task Serve()
        {
            while (true)
            {
                var context = await this.listener.GetContextAsync();
                // Every response carries the zip body; only the status differs.
                context.Response.StatusCode = context.Request.Url.AbsolutePath == "/" ? 200 : 404;
                context.Response.Close(this.zip, false);
            }
        }
    }
}
