/*
 * Contract for a runtime source: download into a folder while reporting to a UI, plus naming.
 */
namespace Prestarter.Downloaders
{
    internal interface IRuntimeDownloader
    {
        void Download(string javaPath, IUIReporter reporter);

        string GetName();

        string GetDirectoryPrefix();
    }
}
