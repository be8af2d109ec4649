/*
 * Entry point: once the window is shown, a background thread installs Java and then OpenJFX into
 * one folder under the roaming application data directory, reporting to the window. Java comes
 * from a primary URL pair with a mirror pair as fallback, all read from app settings. A failure
 * shows its message in an error box and sets exit code 1; the thread then closes the window,
 * ending Application.Run so Main returns that code.
 */
using System;
using System.Configuration;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Prestarter.Downloaders;

namespace Prestarter
{
    internal static class Program
    {
        [STAThread]
        private static int Main()
        {
            Application.EnableVisualStyles();
            var form = new PrestarterForm();
            var exitCode = 0;
            // Waiting for Shown means the form's handle exists before the worker calls Invoke.
            form.Shown += (sender, e) => new Thread(() =>
            {
                try
                {
                    var settings = ConfigurationManager.AppSettings;
                    var downloader = new FailoverDownloader(new StaticJavaDownloader(settings["JavaX64Url"], settings["JavaX86Url"]), new StaticJavaDownloader(settings["JavaMirrorX64Url"], settings["JavaMirrorX86Url"]));
                    var javaPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Prestarter", downloader.GetDirectoryPrefix());
                    downloader.Download(javaPath, form);
                    new StaticOpenJfxDownloader(settings["OpenJfxX64Url"], settings["OpenJfxX86Url"]).Download(javaPath, form);
                }
                catch (Exception ex)
                {
                    form.Invoke((Action)(() => MessageBox.Show(form, ex.Message, "Prestarter", MessageBoxButtons.OK, MessageBoxIcon.Error)));
                    exitCode = 1;
                }

                form.Invoke((Action)form.Close);
            }).Start();
            Application.Run(form);
            return exitCode;
        }
    }
}
