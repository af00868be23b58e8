/*
 * Debug screen that lists environment groups in a recycler view, shown inside the same
 * API-settings host as ApiSettingsView. OnCreateView inflates the bound layout and gives the
 * recycler an EnvironmentsAdapter that shares the fragment's binding context. The adapter flattens
 * the bound list of groups into one sequence in which each group is followed by its own
 * environments, so group entries and environment entries appear as rows of a single list.
 */
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.ViewModels;
using SyvaTro.DrivingRangeApp.Debugging.Models;
using SyvaTro.DrivingRangeApp.Debugging.ViewModels;
using SyvaTro.DrivingRangeApp.Droid.Shared.Navigation;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Debugging.Views.ApiSettings
{
	public class EnvironmentView : BaseFragment<EnvironmentViewModel>, MvvmCross.Presenters.IMvxOverridePresentationAttribute
	{
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);
			var view = this.BindingInflate(Resource.Layout.Debugging_Environment, container, false);

			var environmentsView = view.FindViewById<MvxRecyclerView>(Resource.Id.environments);
			// The cast requires BindingContext to be an Android binding context, which the adapter
			// uses to bind each row.
			var adapter = new EnvironmentsAdapter((IMvxAndroidBindingContext)BindingContext);
			environmentsView.Adapter = adapter;

			return view;
		}

		public MvvmCross.Presenters.Attributes.MvxBasePresentationAttribute? PresentationAttribute(MvvmCross.ViewModels.MvxViewModelRequest? request)
		{
			return new MvxAdvancedFragmentPresentationAttribute
			{
				DialogFragmentHostViewModelType = typeof(ApiSettingsHostViewModel),
				FragmentHostViewType = typeof(ApiSettingsHostView),
				FragmentContentId = Resource.Id.debuggingHostViewFragmentContainer,
				AddToBackStack = true,
			};
		}


		public class EnvironmentsAdapter : MvxRecyclerAdapter
		{
			public EnvironmentsAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
			{
			}

#pragma warning disable CS0108
			public override System.Collections.IEnumerable? ItemsSource
#pragma warning restore CS0108
			{
				get => base.ItemsSource;
				// Only a List<EnvironmentGroup> is accepted. Any other value, including null,
				// clears the rows. For example, groups A{a1, a2} and B{b1} become A, a1, a2, B,
				// b1. Both groups and environments are added as MvxNotifyPropertyChanged items.
				set
				{
					var newList = new List<MvxNotifyPropertyChanged>();
					if (value is not List<EnvironmentGroup> list)
					{
						base.ItemsSource = null;
						return;
					}
					foreach (var group in list)
					{
						newList.Add(group);
						foreach (var environment in group.Environments)
						{
							newList.Add(environment);
						}
					}
					base.ItemsSource = newList;
				}
			}
		}
	}

}
