// Stands in for Xamarin.Essentials FeatureNotSupportedException: what a missing device feature
// throws. The features stood in for here are all present, so nothing throws it.
using System;

namespace Xamarin.Essentials
{
    public class FeatureNotSupportedException : NotSupportedException
    {
    }
}
