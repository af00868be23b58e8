/*
 * Offers a back-button press to the fragments in a FragmentManager tree and reports whether any
 * fragment consumed it.
 */
using System.Linq;
using SyvaTro.DrivingRangeApp.Droid.Shared.Classes.UI;
using AndroidX.Fragment.App;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Extensions
{
    public static class NavigationExtensions
    {
        /// <summary>
        /// Executes a callback to the Back Pressed task, from the back most to the oldest.
        /// </summary>
        public static bool RunOnBackPressedRecursively(this FragmentManager fragmentManager, bool includeChildren = true)
        {
            if (fragmentManager == null)
                return false;

            if (fragmentManager.Fragments == null)
                return false;

            // Reversing the list means the most recently added fragment is asked first.
            foreach (var fragment in fragmentManager.Fragments.Reverse())
            {
                // Fragments whose UserVisibleHint is false are skipped together with their whole
                // child tree.
                if (fragment.ChildFragmentManager != null && fragment.UserVisibleHint)
                {
                    // Children are asked before their parent, so the deepest visible handler wins.
                    // The recursive call uses the default, so nested levels always include their
                    // own children.
                    if (includeChildren && RunOnBackPressedRecursively(fragment.ChildFragmentManager))
                        return true;

                    // The search stops at the first fragment that reports it handled the press.
                    // The method returns false when no fragment in the tree did.
                    if (fragment is IOnBackButtonPressed fragmentBackPressedHandledFragment 
                        && fragmentBackPressedHandledFragment.OnBackButtonPressed())
                        return true;
                }
            }

            return false;
        }
    }
}
