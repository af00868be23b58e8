// Stands in for MvvmCross (not served here): presentation values handed along with a navigation,
// for the presenter; the console host's presenter shows every view model alike and reads none.
namespace MvvmCross.ViewModels
{
    public interface IMvxBundle
    {
    }
}
