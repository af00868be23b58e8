/*
 * Language preference screen with no members of its own; its behavior comes from the generic
 * preference fragment base.
 */
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.Droid.Views.Settings.Base;
using SyvaTro.DrivingRangeApp.ViewModels.Settings.Preferences;

namespace SyvaTro.DrivingRangeApp.Droid.Views.Settings.Preferences
{
    public class LanguagePreferenceFragment : BasePreferenceFragment<LanguagesPreferenceViewModel>
    {
    }
}
