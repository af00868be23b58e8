// Stands in for MvvmCross (not served here): presentation values handed along with a navigation,
// for the presenter; the console host's presenter shows every view model alike and reads none.
using System.Collections.Generic;

namespace MvvmCross.ViewModels
{
    public class MvxBundle : IMvxBundle
    {
        public MvxBundle(IDictionary<string, string> data)
        {
        }
    }
}
