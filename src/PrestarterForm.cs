/*
 * A small window with a status line above a progress bar, acting as the reporter for background
 * work. Each setter uses Invoke to run its change on the UI thread, blocking the caller until the
 * change is done.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Prestarter
{
    internal class PrestarterForm : Form, IUIReporter
    {
        private readonly Label statusLabel = new Label { Dock = DockStyle.Top };
        private readonly ProgressBar progressBar = new ProgressBar { Dock = DockStyle.Bottom };

        public PrestarterForm()
        {
            this.Text = "Prestarter";
            this.ClientSize = new Size(400, 60);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.progressBar);
        }

        public void SetStatus(string status)
        {
            this.Invoke((Action)(() => this.statusLabel.Text = status));
        }

        public void SetProgress(double progress)
        {
            // Progress is a fraction: 0.42 becomes 42 on the bar's default 0 to 100 range.
            this.Invoke((Action)(() => this.progressBar.Value = (int)(progress * 100)));
        }

        public void SetProgressBarState(ProgressBarState state)
        {
            // Only Marqee selects marquee; any other state gives a continuous bar.
            this.Invoke((Action)(() => this.progressBar.Style = state == ProgressBarState.Marqee ? ProgressBarStyle.Marquee : ProgressBarStyle.Continuous));
        }
    }
}
