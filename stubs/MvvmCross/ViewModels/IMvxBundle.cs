// Stands in for MvvmCross (not served here): string values handed along with a navigation.
using System.Collections.Generic;

namespace MvvmCross.ViewModels
{
    public interface IMvxBundle
    {
        IDictionary<string, string> Data { get; }
    }
}
