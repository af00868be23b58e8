// Plain stand-in for SkiaScene's TapEventArgs (not served): a recognized tap gesture, raised only
// from the Android render view.
using System;

namespace SkiaScene.TouchManipulation
{
    public class TapEventArgs : EventArgs
    {
    }
}
