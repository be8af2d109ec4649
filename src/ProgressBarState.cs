/*
 * The two bar modes: determinate fill, or marquee for unknown length.
 */
namespace Prestarter
{
    internal enum ProgressBarState
    {
        Progress,
        Marqee
    }
}
