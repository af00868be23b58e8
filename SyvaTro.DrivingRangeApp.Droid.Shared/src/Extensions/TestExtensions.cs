/*
 * Sets content descriptions that serve as test identifiers on views, checkboxes and tabs. A null
 * target or null identifier leaves everything unchanged.
 */
using Android.Views;
using Android.Widget;
using GoogleView = Google.Android.Material.Tabs.TabLayout;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Extensions
{
    public static class TestExtensions
    {
        public static void SetTestIdentifier(this View view, string testIdentifier)
        {
            if (view is null || testIdentifier is null)
                return;
            view.ContentDescription = testIdentifier;
        }

        public static void SetTestIdentifier(this CheckBox checkBox, string testIdentifier, bool removeIfNotChecked = true)
        {
            if (checkBox is null || testIdentifier is null)
                return;
            // Keeps the description in step with later toggles. Each call adds another handler.
            checkBox.CheckedChange += (sender, e) =>
            {
                // With removeIfNotChecked true, an unchecked box has no description. With it
                // false, the identifier is always set. The & on bools gives the same result as &&.
                if (!checkBox.Checked & removeIfNotChecked) { checkBox.ContentDescription = null; return; }
                checkBox.ContentDescription = testIdentifier;
            };
            // Applies the same rule to the current state right away, without waiting for a toggle.
            if (!checkBox.Checked & removeIfNotChecked) { checkBox.ContentDescription = null; return; }
            checkBox.ContentDescription = testIdentifier;
        }

        public static void SetTestIdentifier(this GoogleView.Tab tab, string testIdentifier)
        {
            if (tab is null || testIdentifier is null)
                return;
            tab.SetContentDescription(testIdentifier);
        }
    }
}
