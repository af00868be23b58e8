// Plain stand-in for SkiaScene's PinchEventArgs (not served): a recognized pinch gesture, raised only
// from the Android render view.
using System;

namespace SkiaScene.TouchManipulation
{
    public class PinchEventArgs : EventArgs
    {
    }
}
