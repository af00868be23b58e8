/*
 * Carries the title and subtitle of a delete-confirmation dialog and the callback that receives
 * its DialogResult; all three are fixed at construction.
 */
using System;

namespace SyvaTro.DrivingRangeApp.Models.Settings
{
    public class ConfirmDeletionInteraction
    {
        public Action<DialogResult> Callback { get; }
        public string Subtitle { get; }
        public string Title { get; }

        public ConfirmDeletionInteraction(string title, string subtitle, Action<DialogResult> callback)
        {
            this.Title = title;
            this.Subtitle = subtitle;
            this.Callback = callback;
        }
    }
}
