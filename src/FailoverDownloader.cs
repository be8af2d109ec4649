/*
 * Wraps several runtime downloaders and tries them in the given order, stopping at the first whose
 * Download returns without throwing. Each failure is recorded with that provider's name, and an
 * exception is raised only after every provider has failed. The name joins all providers, while
 * the directory prefix always comes from the first one.
 */
namespace Prestarter.Downloaders
{
    internal class FailoverDownloader : IRuntimeDownloader
    {
        private readonly IRuntimeDownloader[] downloaders;

        public FailoverDownloader(params IRuntimeDownloader[] downloaders)
        {
            // A null or empty list is rejected so that Download always makes at least one attempt
            // and GetDirectoryPrefix can read element zero.
            if (downloaders == null || downloaders.Length == 0)
            {
                throw new System.ArgumentException("At least one downloader must be provided", nameof(downloaders));
            }

            this.downloaders = downloaders;
        }

        public void Download(string javaPath, IUIReporter reporter)
        {
            System.Exception lastException = null;
            var errors = new System.Collections.Generic.List<string>();

            foreach (var downloader in this.downloaders)
            {
                try
                {
                    downloader.Download(javaPath, reporter);
                    return;
                }
                catch (System.Exception ex)
                {
                    lastException = ex;
                    errors.Add($"{downloader.GetName()}: {ex.Message}");
                }
            }

            // If providers A and B fail with x and y, the message ends "A: x | B: y", and the last
            // failure becomes the inner exception.
            var summary = string.Join(" | ", errors);
            throw new System.Exception("Unable to download Java runtime from configured providers. " + summary, lastException);
        }

        public string GetName()
        {
            return string.Join(" / ", System.Linq.Enumerable.Select(this.downloaders, item => item.GetName()));
        }

        public string GetDirectoryPrefix()
        {
            return this.downloaders[0].GetDirectoryPrefix();
        }
    }
}
