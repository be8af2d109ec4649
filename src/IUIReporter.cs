/*
 * Lets background work push status text, fractional progress and bar style to the UI.
 */
namespace Prestarter
{
    internal interface IUIReporter
    {
        void SetStatus(string status);

        void SetProgress(double progress);

        void SetProgressBarState(ProgressBarState state);
    }
}
