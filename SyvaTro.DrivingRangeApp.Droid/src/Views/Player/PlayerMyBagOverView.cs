/*
 * Shows a read-only overview of the player's bag: a title, an edit-bag label and button, a list of
 * clubs, and a back button. It is hosted in flPlayer of the MyBagFlowViewModel activity and added
 * to the back stack. OnCreateView inflates a plain layout, then InitializeUi finds the widgets and
 * builds the list adapter, and InitializeBindings connects them to the view model. The bindings
 * need the fields that InitializeUi sets, so the two calls must stay in that order. The back icon
 * and the system back press both run CloseCommand.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Activity;
using AndroidX.Lifecycle;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using SyvaTro.DrivingRangeApp.Droid.Shared.TemplateSelectors;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.Droid.Views.Player.Cells;
using SyvaTro.DrivingRangeApp.ViewModels;
using SyvaTro.DrivingRangeApp.ViewModels.Player;

namespace SyvaTro.DrivingRangeApp.Droid.Views.Player
{
    [MvxFragmentPresentation(
        AddToBackStack = true,
        FragmentContentId = Resource.Id.flPlayer,
        ActivityHostViewModelType = typeof(MyBagFlowViewModel))]
    public class PlayerMyBagOverView : BaseFragment<PlayerMyBagOverViewModel>
    {
        private MvxRecyclerView _myBagList;
        private FrameLayout _editBagButton;
        private TextView _title;
        private TextView _editBag;
        private ImageView _backButton;
        private PlayerMyBagRecyclerAdapter _myBagRecyclerAdapter;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // A plain inflate is used because every binding for this screen is declared in code in
            // InitializeBindings.
            var view = inflater.Inflate(SyvaTro.DrivingRangeApp.Droid.Resource.Layout.player_my_bag_over_view, container, false);
            InitializeUi(view!);
            InitializeBindings();
            return view!;
        }

        public override void OnCreate(Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Routes the system back press to the same CloseCommand that the back icon is bound
            // to.
            RequireActivity().OnBackPressedDispatcher.AddCallback(this, new Shared.Helpers.OnBackPressedDispatcher(true, () => ViewModel.CloseCommand.Execute(null)));
        }

        private void InitializeBindings(){
            // Disposing the binding set at the end of the method applies all the bindings declared
            // in it.
            using var bindingSet = this.CreateBindingSet<PlayerMyBagOverView, PlayerMyBagOverViewModel>();

            bindingSet.Bind(_title).To(vm => vm.Title);
            bindingSet.Bind(_editBag).To(vm => vm.EditBagText);
            bindingSet.Bind(_editBagButton).For(v => v.BindClick()).To(vm => vm.EditMyBagCommand);
            // ItemsSource is bound on the custom adapter, not on the recycler view, because the
            // adapter created in InitializeUi is the one that holds the items.
            bindingSet.Bind(_myBagRecyclerAdapter).For(v => v.ItemsSource).To(vm => vm.ClubList);
            bindingSet.Bind(_backButton).For(v => v.BindClick()).To(vm => vm.CloseCommand);
        }

        private void InitializeUi(View view)
        {
            _title = view.FindViewById<TextView>(Resource.Id.tv_title);
            _editBag = view.FindViewById<TextView>(Resource.Id.txt_edit_bag);
            _editBagButton = view.FindViewById<FrameLayout>(Resource.Id.btn_edit_bag);
            _myBagList = view.FindViewById<MvxRecyclerView>(Resource.Id.list_items);
            // The template selector decides which cell layout each club item uses.
            _myBagList.ItemTemplateSelector = new PlayerMyBagTemplateSelector();
            // The adapter receives both the fragment's binding context, cast to the Android
            // binding context type its constructor takes, and the view model, so that its cells
            // can bind.
            _myBagRecyclerAdapter = new PlayerMyBagRecyclerAdapter((IMvxAndroidBindingContext)BindingContext, ViewModel);
            _myBagList.Adapter = _myBagRecyclerAdapter;
            _backButton = view.FindViewById<ImageView>(Resource.Id.iv_back);
        }
    }
}
