/*
 * Shows the units preferences screen, with all behavior inherited from BasePreferenceFragment.
 */
using SyvaTro.DrivingRangeApp.Droid.Views.Settings.Base;
using SyvaTro.DrivingRangeApp.ViewModels.Settings.Preferences;

namespace SyvaTro.DrivingRangeApp.Droid.Views.Settings.Preferences
{
    public class UnitsPreferenceFragment : BasePreferenceFragment<UnitsPreferenceViewModel>
    {
    }
}
