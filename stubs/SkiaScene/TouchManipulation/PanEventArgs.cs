// Plain stand-in for SkiaScene's PanEventArgs (not served): a recognized pan gesture, raised only
// from the Android render view.
using System;

namespace SkiaScene.TouchManipulation
{
    public class PanEventArgs : EventArgs
    {
    }
}
