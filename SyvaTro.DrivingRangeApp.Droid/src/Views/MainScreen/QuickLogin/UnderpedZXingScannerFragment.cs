/*
 * A ZXing scanner fragment that starts scanning as soon as its view is created, using its
 * BarcodeCallback and ScanningOptions, so both must be set before it is attached.
 */
using System;
using Android.OS;
using Android.Views;
using ZXing;
using ZXing.Mobile;

namespace SyvaTro.DrivingRangeApp.Droid.Views.MainScreen.QuickLogin
{
    public class UnderpedZXingScannerFragment : ZXingScannerFragment
    {
        public Action<Result> BarcodeCallback { get; set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);
            StartScanning(BarcodeCallback, ScanningOptions);
            return view;
        }
    }
}
