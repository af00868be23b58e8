// Stands in for MvvmCross (not served here): an object that tells of its property changes.
using System.ComponentModel;

namespace MvvmCross.ViewModels
{
    public interface IMvxNotifyPropertyChanged : INotifyPropertyChanged
    {
    }
}
