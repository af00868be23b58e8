/*
 * Lists open source libraries in a recycler view inside the settings host activity, and the
 * fragment is added to the back stack. The adapter's items are bound in code to the view model's
 * Libraries, with each row drawn from the oss_libraries_cell template. A nested item decoration
 * adds a fixed gap above every row.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.Player;

namespace SyvaTro.DrivingRangeApp.Droid.Views.Player
{
    [MvxFragmentPresentation(
        AddToBackStack = true,
        ActivityHostViewModelType = typeof(SettingsActivityHostViewModel),
        FragmentContentId = Resource.Id.settingsActivityHostViewContentFrame)]
    public class OssLibrariesView : BaseFragment<OssLibrariesViewModel>
    {
        private MvxRecyclerView _licensesList;
        private MvxRecyclerAdapter _licensesListRecyclerAdapter;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // The layout is inflated plainly, not with BindingInflate, because the only binding is
            // set up in code on the adapter.
            var view = inflater.Inflate(Resource.Layout.OssLibrariesView, container, false);

            SetShowDemoButtons(false);

            InitializeUi(view);
            InializeBinding();
            return view;
        }

        private void InializeBinding()
        {
            // Disposing the set at the end of the using block applies the binding; no separate
            // Apply call is made.
            using (var set = this.CreateBindingSet<OssLibrariesView, OssLibrariesViewModel>())
            {
                set.Bind(_licensesListRecyclerAdapter)
                    .For(v => v.ItemsSource)
                    .To(vm => vm.Libraries);
            }
        }


        private void InitializeUi(View view)
        {
            _licensesList = view.FindViewById<MvxRecyclerView>(Resource.Id.licensesList);
            _licensesList.ItemTemplateId = Resource.Layout.oss_libraries_cell;
            // The adapter shares the fragment's BindingContext so each cell can bind to its
            // library item.
            _licensesListRecyclerAdapter = new MvxRecyclerAdapter(BindingContext);
            _licensesList.Adapter = _licensesListRecyclerAdapter;

            // Passes 20 in dp; SpaceItemDecoration converts it to pixels once, when it is
            // constructed.
            _licensesList.AddItemDecoration(new SpaceItemDecoration(Activity, 20));

        }

        #region Classes
        private class SpaceItemDecoration : RecyclerView.ItemDecoration
        {
            private readonly int _space;

            public SpaceItemDecoration(Context context, int space)
            {
                _space = (int)Conversions.DpToPx(space, context);
            }

            public override void GetItemOffsets(Rect outRect, View view, RecyclerView parent, RecyclerView.State state)
            {
                // Only the top offset is set, so every row, including the first, gets the gap
                // above it, and there is no gap below the last row.
                outRect.Top = _space;
            }
        }
        #endregion

    }
}
