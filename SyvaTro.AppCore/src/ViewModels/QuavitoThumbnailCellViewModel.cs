/*
 * Holds one thumbnail cell's bindable state: image path plus selected, busy and blur flags; these
 * auto-properties raise no change notifications themselves.
 */
using MvvmCross.ViewModels;

namespace SyvaTro.AppCore.ViewModels
{
    public class QuavitoThumbnailCellViewModel : MvxNotifyPropertyChanged
    {
        public virtual string ThumbnailPath { get; set; }
        public virtual bool IsSelected { get; set; }
        public virtual bool IsBusy { get; set; }
        public virtual bool ShowBlur { get; set; }
    }
}
