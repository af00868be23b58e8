/*
 * Asks the user, through the system add-networks screen, to save one WPA2 Wi-Fi network, then
 * reports through ResultCallback whether it was saved. AddWifiSettings starts the activity with
 * its own request code. ProcessMvxIntentResult matches that code and reads the per-network result
 * list when one is returned. Without that list it falls back to the activity's overall result
 * code.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Net.Wifi;
using Android.OS;
using Android.Provider;
using MvvmCross.Platforms.Android;
using MvvmCross.Platforms.Android.Views.Base;

namespace SyvaTro.DrivingRangeApp.Droid.Services
{
    public class WifiSettingsTask : MvxAndroidTask
    {
        /// <summary>
        /// Tags the request so ProcessMvxIntentResult handles only this task's result.
        /// </summary>
        private const int AddWifiSettingsRequestCode = 4212;

        public Action<bool> ResultCallback { get; set; }

        public void AddWifiSettings(string ssid, string password)
        {
            // https://developer.android.com/guide/topics/connectivity/wifi-suggest#associating
            var intent = new Intent(Settings.ActionWifiAddNetworks);
            var bundle = new Bundle();
            bundle.PutParcelableArrayList(Settings.ExtraWifiNetworkList, new[]
            {
                new WifiNetworkSuggestion.Builder().SetSsid(ssid).SetWpa2Passphrase(password).Build() as IParcelable,
            });

            intent.PutExtras(bundle);

            StartActivityForResult(AddWifiSettingsRequestCode, intent);
        }

        protected override void ProcessMvxIntentResult(MvxIntentResultEventArgs result)
        {
            base.ProcessMvxIntentResult(result);

            if (result.RequestCode == AddWifiSettingsRequestCode)
            {
                if (result.Data != null && result.Data.HasExtra(Settings.ExtraWifiNetworkResultList))
                {
                    // A missing list becomes an empty array, which sends control to the fallback
                    // below.
                    var results = result.Data.GetIntegerArrayListExtra(Settings.ExtraWifiNetworkResultList)
                        ?.Select(i => i.IntValue()).ToArray() ?? Array.Empty<int>();
                    if (results.Length != 0)
                    {
                        // True if any network code maps to Ok. For codes [1, 2], the second gives
                        // true.
                        var enabledSome = results.Select(GetResultFromCode).Any(r => r == Result.Ok);

                        ResultCallback?.Invoke(enabledSome);
                        return;
                    }
                }

                ResultCallback?.Invoke(result.ResultCode == Result.Ok);
            }
        }

        /// <summary>
        /// Codes 0 and 2 count as Ok. Any other code maps to the enum default, which is not Ok.
        /// </summary>
        private static Result GetResultFromCode(int code) => code switch
        {
            0 => Result.Ok,
            2 => Result.Ok,
            _ => default,
        };
    }
}
