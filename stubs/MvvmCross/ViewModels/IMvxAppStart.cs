// Stands in for MvvmCross (not served here): the registered first screen.
using System.Threading.Tasks;

namespace MvvmCross.ViewModels
{
    public interface IMvxAppStart
    {
        Task<bool> StartAsync();
    }
}
