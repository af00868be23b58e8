/*
 * Presents MvvmCross view models on Android as activities, fragments, dialog fragments, view-pager
 * pages and tab layouts, and closes them again. It also handles navigation hints such as
 * pop-stack, pop-to-root and tab changes. Activity lifecycle events keep the last activity state,
 * the last live activity and a fragment lifecycle listener on the resumed activity's fragment
 * manager up to date. When a view needs a host that is not on screen yet, a show method parks the
 * request in PendingRequest and shows the host first. The listener replays the parked request once
 * a dialog fragment starts. Most show and close paths record their outcome in the static
 * LastNavigationFailed flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using Java.Lang;
using Google.Android.Material.Tabs;
using Microsoft.Extensions.Logging;
using MvvmCross;
using MvvmCross.Exceptions;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.Platforms.Android.Views.ViewPager;
using MvvmCross.Presenters;
using MvvmCross.Presenters.Attributes;
using MvvmCross.ViewModels;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Interfaces;
using SyvaTro.DrivingRangeApp.Navigation;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using Xamarin.Essentials;
using Fragment = AndroidX.Fragment.App.Fragment;
using FragmentManager = AndroidX.Fragment.App.FragmentManager;
using DialogFragment = AndroidX.Fragment.App.DialogFragment;
using FragmentTransaction = AndroidX.Fragment.App.FragmentTransaction;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Navigation
{
	/// <summary>
	/// Subclasses supply FinishCurrentActivityIfNotAppStart and may set AlwaysFinishActivityTypes
	/// and _rootSignInTab. Everything else is shared presenter behaviour on top of
	/// MvxAndroidViewPresenter.
	/// </summary>
	public abstract class TMPresenter : MvxAndroidViewPresenter
	{
		readonly ILogger<TMPresenter> _logger;
		/// <summary>
		/// Listener for fragment lifecycle callbacks on the resumed activity's fragment manager.
		/// Its FragmentManagerChanged event drives the replay of a parked request.
		/// </summary>
		FragmentManagerLifetimeListener _fragmentManagerLifetimeListener;
		/// <summary>
		/// The manager the listener was registered on. It is kept so the listener can be
		/// unregistered from that same manager even after CurrentFragmentManager has moved to
		/// another activity.
		/// </summary>
		FragmentManager _lifetimeListenerFragmentManager;
		
		/// <summary>
		/// The last known Activity. This is used to close the last known activity
		/// when the CurrentActivity is null.
		/// </summary>
		[Weak] Activity _lastKnownActivity;
		/// <summary>
		/// Last state reported by the activity lifetime listener. It only feeds error messages and
		/// the constructor of new pager adapters.
		/// </summary>
		MvxActivityState _lastActivityState;
		/// <summary>
		/// When this returns true, PopToRoot treats the pop as done and leaves the back stack
		/// alone.
		/// </summary>
		protected abstract bool FinishCurrentActivityIfNotAppStart();

		/// <summary>
		/// Root content view of the current activity, or null when no activity is current. The
		/// tab-change hint polls it, and FindActiveFragmentManager searches it for a ViewPager.
		/// </summary>
		ViewGroup CurrentViewGroup => (CurrentActivity as Activity)?.FindViewById<ViewGroup>(Window.IdAndroidContent);
		/// <summary>
		/// ShowActivity finishes the current activity after starting a new one when the current
		/// activity's exact type is in this set. A null set disables the check.
		/// </summary>
		public IEnumerable<Type> AlwaysFinishActivityTypes { get; set; }
		/// <summary>
		/// Static, so its value is shared by every presenter instance and reflects the last show,
		/// close or hint that wrote it. Some early returns leave it unchanged.
		/// </summary>
		public static bool LastNavigationFailed { get; private set; }

		/// <summary>
		/// Root Sign In Tab.
		/// 
		/// Set this in the root SignIn Tab. TMPresenter save this and is used later in the MvxPopToRootPresentationHint.
		/// </summary>
		protected Type _rootSignInTab { private get; set; }
		
		/// <summary>
		/// Read from Xamarin.Essentials instead of the base tracker, and null when the top activity
		/// is not an AppCompatActivity.
		/// </summary>
		protected override AppCompatActivity CurrentActivity => Platform.CurrentActivity as AppCompatActivity;
		
		public TMPresenter(IEnumerable<Assembly> androidViewAssemblies) : base(androidViewAssemblies)
		{
			// The presenter registers itself as the IoC singleton for IMvxViewPresenter while it
			// is being constructed, so later resolves return this instance.
			Mvx.IoCProvider.RegisterSingleton<IMvxViewPresenter>(this);
			_logger = Mvx.IoCProvider.Resolve<ILogger<TMPresenter>>();
		}

		/// <summary>
		/// Adds two attribute types to the base table so that Show and Close route them to the
		/// handlers in this class.
		/// </summary>
		public override void RegisterAttributeTypes()
		{
			base.RegisterAttributeTypes();

			var advancedFragmentAttr = typeof(MvxAdvancedFragmentPresentationAttribute);
			AttributeTypesToActionsDictionary.Add(advancedFragmentAttr, new MvxPresentationAttributeAction
			{
				ShowAction = (view, attribute, request) => ShowAdvancedFragment(view, (MvxAdvancedFragmentPresentationAttribute)attribute, request),
				CloseAction = (viewModel, attribute) => CloseAdvancedFragment(viewModel, (MvxAdvancedFragmentPresentationAttribute)attribute),
			});

			// Tab-layout attributes show through ShowTabLayout and close through the view-pager
			// close path of the base class.
			var tabLayoutAttr = typeof(TacTabLayoutPresentationAttribute);
			AttributeTypesToActionsDictionary.Add(tabLayoutAttr, new MvxPresentationAttributeAction
			{
				ShowAction = (view, attribute, request) => ShowTabLayout(view, (MvxTabLayoutPresentationAttribute)attribute, request),
				CloseAction = (viewModel, attribute) => CloseViewPagerFragment(viewModel, (MvxViewPagerFragmentPresentationAttribute)attribute),
			});
		}
		
		/// <summary>Cleanup when activity changes.</summary>
		protected override void ActivityLifetimeListenerOnActivityChanged(object sender, MvxActivityEventArgs e)
		{
			// Stored before anything else so that every later message and new pager adapter sees
			// the newest state.
			_lastActivityState = e.ActivityState;
			// The fragment listener is only moved when an activity resumes, because that is when
			// CurrentFragmentManager refers to the activity now in front.
			if (e.ActivityState == MvxActivityState.Resumed)
			{
				// The old listener is detached from the manager it was registered on, not from the
				// current one, and then disposed. Without this, callbacks from a previous activity
				// could replay a parked request.
				if (_fragmentManagerLifetimeListener != null)
				{
					_fragmentManagerLifetimeListener.FragmentManagerChanged -= FragmentManagerLifetimeListener_FragmentManagerChanged;
					_lifetimeListenerFragmentManager?.UnregisterFragmentLifecycleCallbacks(_fragmentManagerLifetimeListener);
					_lifetimeListenerFragmentManager = null;
					_fragmentManagerLifetimeListener.Dispose();
					_fragmentManagerLifetimeListener = null;
				}

				// If the resumed activity has no fragment manager, no listener is registered until
				// the next resume.
				if (CurrentFragmentManager != null)
				{
					_fragmentManagerLifetimeListener = new FragmentManagerLifetimeListener(CurrentFragmentManager);
					_fragmentManagerLifetimeListener.FragmentManagerChanged += FragmentManagerLifetimeListener_FragmentManagerChanged;
					CurrentFragmentManager.RegisterFragmentLifecycleCallbacks(_fragmentManagerLifetimeListener, false);
					_lifetimeListenerFragmentManager = CurrentFragmentManager;
				}
			}

			// Torn-down and destroying activities are not recorded, so FinishLastKnownActivity
			// only ever holds an activity that was still alive when last reported.
			if (e.ActivityState != MvxActivityState.TornDown && e.ActivityState != MvxActivityState.Destroying)
			{
				_lastKnownActivity = e.Activity;
			}

			// base implementation remains intentionally.
			base.ActivityLifetimeListenerOnActivityChanged(sender, e);
		}

		/// <summary>
		/// Completes the two-step show started in ShowAdvancedFragment. After the host dialog
		/// fragment is added and started, the parked request is shown into it.
		/// </summary>
		void FragmentManagerLifetimeListener_FragmentManagerChanged(object sender, FragmentManagerEventArgs e)
		{
			// All four conditions must hold: a started event, a fragment already attached, a
			// dialog fragment, and a request waiting. Starts of ordinary fragments never consume
			// the parked request.
			if (e.FragmentManagerState == FragmentManagerState.OnFragmentStarted &&
				e.Fragment.IsAdded &&
				e.Fragment is DialogFragment &&
				PendingRequest != null)
			{
				Show(PendingRequest);
				// Cleared after Show returns, so a second dialog start does not show the same
				// request twice.
				PendingRequest = null;
			}
		}

		/// <summary>
		/// The base presentation change runs first, and then this method handles its own hint
		/// types. Every path of this method returns true except the pop-stack state-saved case and
		/// the missing-manager case of TryCloseLastModal. NullReferenceExceptions raised while
		/// handling a hint are logged and tracked instead of thrown.
		/// </summary>
		public override async Task<bool> ChangePresentation(MvxPresentationHint hint)
		{
			await base.ChangePresentation(hint);

			_logger.LogDebug($"hint type: {hint.GetType().FullName}");
			_logger.LogDebug($"hint is null: {hint == null}");

			try
			{
				if (hint is MvxCloseAndShowMainScreenPresentationHint)
				{
					// Only open dialog fragments are dismissed; the fragment back stack is not
					// touched. The flag becomes true when no live dialog was found to dismiss.
					LastNavigationFailed = !CleanupDialogFragments();
					return true;
				}

				if (hint is MvxPopStackPresentationHint popStackHint)
				{
					// An explicit manager on the hint wins. Otherwise the manager of the active
					// pager page, or of the stack started by the given view model, is searched
					// for.
					var manager = popStackHint.FragmentManager ??
								  FindActiveFragmentManager(CurrentViewGroup, popStackHint.StackStartedByViewModel);

					if (manager != null && manager.BackStackEntryCount > 0)
					{
						// After the state is saved, popping would throw. The method returns false
						// here without changing LastNavigationFailed.
						if (manager.IsStateSaved)
						{
							return false;
						}

						// Only the top entry is popped, asynchronously.
						manager.PopBackStack();
						LastNavigationFailed = false;
						return true;
					}
					else
					{
						LastNavigationFailed = true;
					}
				}
				else if (hint is MvxPopToRootPresentationHint popToRootHint)
				{
					// TryCloseModals dismisses every dialog fragment. TryCloseLastModal dismisses
					// only the last dialog in the manager's fragment list. Either way, the active
					// manager is popped to its root afterwards.
					if (popToRootHint.TryCloseModals)
					{
						LastNavigationFailed = !CleanupDialogFragments();
					}
					else if (popToRootHint.TryCloseLastModal)
					{
						if (CurrentFragmentManager == null)
						{
							LastNavigationFailed = true;
							return false;
						}

						var topDialogFragment = CurrentFragmentManager?.Fragments.Where(f => f is DialogFragment).Cast<DialogFragment>()
							.LastOrDefault();
						// A dialog whose activity counts as dead is left alone, and dismissing an
						// already-removed dialog can raise IllegalArgumentException, which is
						// ignored.
						if (topDialogFragment != null &&
							!topDialogFragment.Activity.IsActivityDead())
						{
							try
							{
								topDialogFragment.DismissAllowingStateLoss();
							}
							catch (IllegalArgumentException){}
						}
					}

					// The manager is looked up after the dialogs are dismissed, so the pop applies
					// to the pager page or stack below them.
					var activeManager = FindActiveFragmentManager(CurrentViewGroup, popToRootHint.StackStartedByViewModel);

					LastNavigationFailed = !PopToRoot(activeManager, popToRootHint.FinishActivityOnPop, popToRootHint.PopImmediate);

					// Tab changes go back through ChangePresentation, which waits for the content
					// view as described in the tab-change branch.
					if (popToRootHint.ChangeTabViewModel != null)
					{
						await ChangePresentation(new MvxChangeTabPresentationHint(popToRootHint.ChangeTabViewModel)
						{
							IsFromSignIn = popToRootHint.IsFromSignIn
						});
					}

					// A pop that came from sign-in also switches to the root sign-in tab, if a
					// subclass set one. Both tab changes can run, in this order.
					if (popToRootHint.IsFromSignIn && _rootSignInTab != null)
					{
						await ChangePresentation(new MvxChangeTabPresentationHint(_rootSignInTab));
					}

					return true;
				}
				else if (hint is MvxChangeTabPresentationHint changeTabHint)
				{
					// Changing the tab might not be possible immediately, so wait for up to
					// 10 seconds until the current view is available and not finishing.
					try 
					{
						// The token ends the polling loop after 10 seconds. At 100 ms per poll
						// that is about 100 polls.
						var cts = new CancellationTokenSource(TimeSpan.FromSeconds(10));
						// Polling runs on a worker thread. An expired token makes Task.Delay
						// throw, and the catch below turns that into a tracked TimeoutException.
						await Task.Run(async () => 
						{
							// Polls every 100 ms while the content view is missing or its activity
							// is finishing, such as just after an activity switch. The 10 second
							// token also ends the wait once it expires.
							while (CurrentViewGroup == null || CurrentViewGroup.Context is Activity activity && activity.IsFinishing)
							{
								await Task.Delay(100, cts.Token);
							}

							// The switch is delegated to the hosting activity. It happens only
							// when that activity implements IOnTabChange, and otherwise the hint
							// is silently ignored.
							if (CurrentViewGroup.Context is IOnTabChange onTabChangeContext)
							{
								onTabChangeContext.SwitchTab(changeTabHint.TabStartedByViewModel);
							}
						}, cts.Token);
					}
					catch (System.Exception exception)
					{
						// Any exception from the wait or from SwitchTab is reported as a timeout,
						// whatever its real cause.
						_logger.LogCritical(exception, exception.Message);
						if (Mvx.IoCProvider.TryResolve(out IErrorHandlingService errorService))
						{
							errorService.TrackHandledException(new TimeoutException("Looks like 10 seconds is not enough to perform MvxChangeTabPresentationHint."));
						}
					}
				}
			}
			catch (NullReferenceException ex)
			{
				_logger.LogCritical(ex, ex.Message);
				if (Mvx.IoCProvider.TryResolve(out IErrorHandlingService errorService))
				{
					errorService.TrackHandledException(ex);
				}
			}

			return true;
		}

		/// <summary>
		/// Pops every entry of the given manager's back stack. It returns false when there is no
		/// manager, no entry, or the state is already saved.
		/// </summary>
		bool PopToRoot(FragmentManager fragmentManager, bool finishActivity = true, bool popImmediate = false)
		{
			// With finishActivity set, the subclass gets the first chance; if it finishes the
			// activity, the back stack is not popped.
			if (finishActivity && FinishCurrentActivityIfNotAppStart())
			{
				return true;
			}

			if (fragmentManager == null) return false;
		
			// Locking the manager object serialises pops of the same manager within this process.
			// It does not lock against the framework's own transactions.
			lock (fragmentManager)
			{
				if (fragmentManager.BackStackEntryCount <= 0) return false;

				if(fragmentManager.IsStateSaved) return false;

				// The count is read once before popping. For example, 3 entries give 3 pops, and
				// entries added during the loop are not counted.
				var count = fragmentManager.BackStackEntryCount;

				if (popImmediate)
				{
					// PopBackStackImmediate with no name pops only the top entry, so it is called
					// once per entry.
					for (int i = 0; i < count; i++)
					{
						fragmentManager.PopBackStackImmediate();
					}
				}
				else
				{
					// Each PopBackStack is queued and runs later on the main thread, so
					// BackStackEntryCount would not drop during the loop.
					for (int i = 0; i < count; i++)
					{
						fragmentManager.PopBackStack();
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Dismisses every dialog fragment in the current manager's top-level list. It returns true
		/// if at least one was dismissed.
		/// </summary>
		bool CleanupDialogFragments()
		{
			if (CurrentFragmentManager == null) return false;

			// Stays false when there are no dialogs. Callers therefore treat an empty list as a
			// failed cleanup.
			bool success = false;

			// Close all dialog fragments.
			var dialogs = CurrentFragmentManager.Fragments.Where(f => f is DialogFragment).Cast<DialogFragment>().ToArray();

			for (int i = 0; i < dialogs.Length; i++)
			{
				// Dialogs whose activity counts as dead are skipped and do not count as success.
				// For example, with two dialogs and one dead activity, one is dismissed and the
				// result is true.
				if (dialogs[i].Activity.IsActivityDead()) continue;

				try
				{
					dialogs[i].DismissAllowingStateLoss();
				}
				catch (IllegalArgumentException){}

				success = true;
			}

			return success;
		}
		
		/// <summary>
		/// Shows a view as a page of a ViewPager. If the host activity is not in front, the request
		/// is parked and the host is shown first. If a page for the view already exists, it becomes
		/// the current item. Otherwise a page is appended to the adapter, or a new adapter is
		/// created. If no ViewPager is found, a detailed MvxException is thrown.
		/// </summary>
		protected override Task<bool> ShowViewPagerFragment(Type view, MvxViewPagerFragmentPresentationAttribute attribute, MvxViewModelRequest request)
		{
			// A missing host type defaults to the current activity's view model, so the host check
			// below passes and the page goes into the current activity.
			if (attribute.ActivityHostViewModelType == null)
			{
				attribute.ActivityHostViewModelType = GetCurrentActivityViewModelType();
			}

			var currentVmType = GetCurrentActivityViewModelType();
			if (attribute.ActivityHostViewModelType != currentVmType)
			{
				// The request is kept for after the host activity appears; this path does not set
				// LastNavigationFailed to true.
				PendingRequest = request;
				ShowHostActivity(attribute);
			}
			else
			{
				// The pager is looked for first in a showing dialog fragment and then in the
				// activity itself.
				ViewPager viewPager = null;

				// After system hibernation, FragmentManager will be null
				// Get the Fragment view directly, if any from the OfType list.
				var dialogFragment = CurrentFragmentManager?.Fragments
					?.OfType<DialogFragment>()
					?.FirstOrDefault(item => item.Dialog?.IsShowing == true);

				if (dialogFragment != null)
				{
					viewPager = dialogFragment.View.FindViewById<ViewPager>(attribute.ViewPagerResourceId);
				}

				// When still not available, default to activity behavior
				if (viewPager == null && !CurrentActivity.IsActivityDead())
				{
					// The cast is needed because FindViewById is called on the Android Activity
					// type.
					viewPager = ((Activity)CurrentActivity).FindViewById<ViewPager>(attribute.ViewPagerResourceId);
				}

				if (viewPager != null)
				{
					if (viewPager.Adapter is MvxCachingFragmentStatePagerAdapter adapter)
					{
						// A page matches by tag equal to the attribute title or by fragment type
						// name. For example, an existing page tagged "Scores" is reused for a view
						// whose attribute title is "Scores".
						if (adapter.FragmentsInfo.Any(f => f.Tag == attribute.Title || f.FragmentType.Name == attribute.ViewType.Name))
						{
							var index = adapter.FragmentsInfo.FindIndex(f => f.Tag == attribute.Title || f.FragmentType.Name == attribute.ViewType.Name);
							// FindIndex runs after Any found a match, so the index is never -1
							// here; the fallback to page 0 is only a guard.
							var page = index > -1 ? index : 0;
							viewPager.SetCurrentItem(page, true);
						}
						else
						{
							// A new page is appended at the end and the adapter is told the data
							// changed, which makes the pager build the extra page. The current
							// item is not changed.
							adapter.FragmentsInfo.Add(new TacViewPagerFragmentInfo(attribute.Title, attribute.ViewType.FragmentJavaName(), attribute.ViewType, attribute, request));
							adapter.NotifyDataSetChanged();
						}
					}
					else
					{
						// No caching adapter exists yet, so one is created with this single page
						// as its content.
						var fragments = new List<MvxViewPagerFragmentInfo>();
						fragments.Add(new TacViewPagerFragmentInfo(attribute.Title, attribute.ViewType.FragmentJavaName(), attribute.ViewType, attribute, request));

						if (!CurrentActivity.IsActivityDead())
						{
							// A pager inside a hosting fragment must use that fragment's child
							// manager. A pager inside the activity uses the activity's fragment
							// manager.
							if (attribute.FragmentHostViewType != null)
							{
								var currentFragment = GetFragmentByViewType(attribute.FragmentHostViewType);
								if (currentFragment == null)
								{
									throw new MvxException("Fragment not found", attribute.FragmentHostViewType.Name);
								}

								viewPager.Adapter = new MvxCachingFragmentStatePagerAdapter(CurrentActivity, currentFragment.ChildFragmentManager, fragments, _lastActivityState);
							}
							else
							{
								viewPager.Adapter = new MvxCachingFragmentStatePagerAdapter(CurrentActivity, CurrentFragmentManager, fragments, _lastActivityState);
							}
						}
					}
				}
				else
				{
					// Collects the activity, the showing dialog, the attribute and the request
					// into one message, so a failure report shows which lookup missed.
					var stringBuilder = new StringBuilder();
					stringBuilder.Append($"ViewPager not found. View: {view.FullName}" + "\n");

					stringBuilder.Append(
						CurrentActivity != null
							? $"\tCurrentActivity: {CurrentActivity.GetType()}\n"
							: "\tCurrentActivity: null\n");

					stringBuilder.Append(
						dialogFragment != null
							? $"\tDialogFragmentShowing: {dialogFragment.GetType()}\n"
							: "\tDialogFragmentShowing: null\n");


					if (attribute != null)
					{
						stringBuilder.Append($"\tAttr: {{ ViewPagerResourceId: {attribute.ViewPagerResourceId} FragmentHostViewType: {attribute.FragmentHostViewType?.Name} ViewModelType: {attribute.ViewModelType?.Name} ViewType: {attribute.ViewType?.Name} Title: {attribute.Title} }}\n");
					}

					if (request != null)
					{
						stringBuilder.Append("\tRequest: { ViewModelType: " + request.ViewModelType?.Name + " }");
					}

					LastNavigationFailed = true;
					throw new MvxException(stringBuilder.ToString());
				}
			}

			LastNavigationFailed = false;

			return Task.FromResult(true);
		}

		/// <summary>
		/// Shows the page through ShowViewPagerFragment and then binds the TabLayout to the pager.
		/// It also applies a test identifier, icon and title to each tab. An exception from the
		/// page step propagates before any tab work.
		/// </summary>
		protected override async Task<bool> ShowTabLayout(Type view, MvxTabLayoutPresentationAttribute attribute, MvxViewModelRequest request)
		{
			await ShowViewPagerFragment(view, attribute, request);

			ViewPager viewPager = null;
			TabLayout tabLayout = null;

			// A hosting fragment takes priority. If it is missing, both views stay null and the
			// method returns false below.
			if (attribute.FragmentHostViewType != null)
			{
				var currentFragment = GetFragmentByViewType(attribute.FragmentHostViewType);
				if (currentFragment != null)
				{
					viewPager = currentFragment.View.FindViewById<ViewPager>(attribute.ViewPagerResourceId);
					tabLayout = currentFragment.View.FindViewById<TabLayout>(attribute.TabLayoutResourceId);
				}
			}
			else if(attribute.ActivityHostViewModelType != null)
			{
				if (CurrentActivity == null)
				{
					// With no current activity, the last recorded live activity is finished, and
					// the method then returns false because no TabLayout was found.
					FinishLastKnownActivity();
				}
				else
				{
					viewPager = ((Activity) CurrentActivity).FindViewById<ViewPager>(attribute.ViewPagerResourceId);
					tabLayout = ((Activity) CurrentActivity).FindViewById<TabLayout>(attribute.TabLayoutResourceId);
				}
			}


			// Returns false without touching LastNavigationFailed.
			if (tabLayout == null)
			{
				return false;
			}
			
			if (viewPager != null && tabLayout != null)
			{
				// Binding creates one tab per adapter page, so tab i belongs to FragmentsInfo[i].
				tabLayout.SetupWithViewPager(viewPager);

				// The first child of a TabLayout is the strip that holds the TabView children.
				var viewGroup = tabLayout.GetChildAt(0) as ViewGroup;
				var adapter = viewPager.Adapter as MvxCachingFragmentStatePagerAdapter;

				if (viewGroup == null) return false;
				if (adapter == null) return false;


				for (var i = 0; i < viewGroup.ChildCount; i++)
				{
					// Tabs whose page info is not a TacViewPagerFragmentInfo keep the default text
					// that SetupWithViewPager gave them.
					if (viewGroup.GetChildAt(i) is TabLayout.TabView tabView && 
					    adapter.FragmentsInfo[i] is TacViewPagerFragmentInfo fragmentInfo)
					{
						tabView.SetTestIdentifier(fragmentInfo.TestIdentifier);

						// A value of 0 or below means no icon resource is set.
						if (fragmentInfo.IconDrawable > 0)
						{
							tabView.Tab.SetIcon(fragmentInfo.IconDrawable);
						}

						// A title callback wins over the fixed title, so tab text can be computed
						// when the tab is set up.
						if (fragmentInfo.UpdateTitle != null)
						{
							var title = fragmentInfo.UpdateTitle.Invoke();
							tabView.Tab.SetText(title);
						}
						else if (!string.IsNullOrEmpty(fragmentInfo.Title))
						{
							tabView.Tab.SetText(fragmentInfo.Title);
						}
					}
				}

				LastNavigationFailed = false;
				return true;
			}

			// Only reached when the TabLayout was found but the ViewPager was not.
			var stringBuilder = new StringBuilder();
			stringBuilder.Append($"ViewPager null({viewPager == null}) or TabLayout null({tabLayout == null}) not found. View: {view.FullName}" + "\n");
			if (CurrentActivity != null)
				stringBuilder.Append($"\tCurrentActivity: {CurrentActivity.GetType()}\n");
			else
				stringBuilder.Append("\tCurrentActivity: null\n");

			if (attribute != null)
			{
				stringBuilder.Append($"\tAttr: {{ ViewPagerResourceId: {attribute.ViewPagerResourceId} TabLayoutResourceId: {attribute.TabLayoutResourceId} FragmentHostViewType: {attribute.FragmentHostViewType?.Name} ActivityHostViewType: {attribute.ActivityHostViewModelType?.Name} ViewModelType: {attribute.ViewModelType?.Name} ViewType: {attribute.ViewType?.Name} Title: {attribute.Title} }}\n");
			}
			if (request != null)
			{
				stringBuilder.Append("\tRequest: { ViewModelType: " + request.ViewModelType?.Name + " }\n");
			}
			stringBuilder.Append($"Last Activity State: {_lastActivityState}");

			LastNavigationFailed = true;
			throw new MvxException(stringBuilder.ToString());
		}

		/// <summary>
		/// Finishes the activity recorded by the lifetime listener, unless it already counts as
		/// dead.
		/// </summary>
		void FinishLastKnownActivity()
		{
			if (_lastKnownActivity.IsActivityDead()) return;
			_lastKnownActivity.Finish();
		}

		/// <summary>
		/// Shows a fragment in the current activity's container, nests it in a hosting fragment
		/// when one is named, or parks the request and shows the host activity first when that
		/// activity is not in front.
		/// </summary>
		protected override Task<bool> ShowFragment(Type view, MvxFragmentPresentationAttribute attribute, MvxViewModelRequest request)
		{
			if (attribute.FragmentHostViewType != null)
			{
				ShowNestedFragment(view, attribute, request);
				return Task.FromResult(true);
			}

			// As in ShowViewPagerFragment, a missing host defaults to the current activity, so the
			// fragment lands there.
			if (attribute.ActivityHostViewModelType == null)
			{
				attribute.ActivityHostViewModelType = GetCurrentActivityViewModelType();
			}
			
			var currentVmType = GetCurrentActivityViewModelType();
			if (attribute.ActivityHostViewModelType != currentVmType)
			{
				_logger.LogTrace("Activity host with ViewModelType {0} is not CurrentTopActivity. Showing Activity before showing Fragment for {1}", attribute.ActivityHostViewModelType, attribute.ViewModelType);

				PendingRequest = request;
				ShowHostActivity(attribute);
				// Counted as success even though the fragment itself is shown later, once the host
				// activity exists.
				LastNavigationFailed = false;
			}
			else
			{
				if (CurrentActivity.IsActivityDead())
				{
					_logger.LogError("Activity is dying or gone, Abort mission");
					LastNavigationFailed = true;
					return Task.FromResult(false);
				}

				// The container view must already be inflated. Throwing here reaches the caller,
				// except inside ChangePresentation, which catches NullReferenceException.
				if (((Activity)CurrentActivity).FindViewById(attribute.FragmentContentId) == null)
				{
					LastNavigationFailed = true;
					throw new NullReferenceException("FrameLayout to show Fragment not found");
				}

				PerformShowFragmentTransaction(CurrentFragmentManager, attribute, request);
				LastNavigationFailed = false;
			}

			return Task.FromResult(true);
		}

		/// <summary>
		/// Shows a fragment inside the child fragment manager of a hosting fragment found by its
		/// view type.
		/// </summary>
		protected override void ShowNestedFragment(Type view, MvxFragmentPresentationAttribute attribute, MvxViewModelRequest request)
		{
			// A null attribute returns without touching LastNavigationFailed.
			if (attribute == null) return;

			var fragmentToHost = GetFragmentByViewType(attribute.FragmentHostViewType);
			// A missing host is logged and tracked but not thrown, and the method returns with the
			// failure flag set.
			if (fragmentToHost == null)
			{
				var message = $"Fragment host not found when trying to show View {view?.Name} as Nested Fragment. " +
				              $"CurrentFragmentManager is null ({CurrentFragmentManager == null}) " +
				              $"LastActivityState {_lastActivityState}";

				_logger?.LogError(message);

				if(Mvx.IoCProvider.TryResolve(out IErrorHandlingService errorService))
				{
					errorService.TrackHandledException(new NullReferenceException(message));
				}

				LastNavigationFailed = true;
				return;
			}
			
			var dfragmentHost = fragmentToHost as DialogFragment;
			// A dialog host is only rejected when its dialog is not showing and the fragment is
			// not visible.
			if (dfragmentHost != null && !dfragmentHost.Dialog.IsShowing && !fragmentToHost.IsVisible)
			{
				LastNavigationFailed = true;
				throw new InvalidOperationException($"Fragment host is not visible when trying to show View {view.Name} as Nested Fragment");
			}

			PerformShowFragmentTransaction(fragmentToHost.ChildFragmentManager, attribute, request);
		}

		/// <summary>
		/// Shows a fragment that may live inside a hosting dialog fragment. If the host dialog is
		/// absent, the dialog is shown first and the request is parked.
		/// FragmentManagerLifetimeListener_FragmentManagerChanged shows the parked request once the
		/// dialog starts.
		/// </summary>
		Task<bool> ShowAdvancedFragment(Type view, MvxAdvancedFragmentPresentationAttribute attribute, MvxViewModelRequest request)
		{
			if (CurrentFragmentManager == null) return Task.FromResult(false);

			if (attribute.DialogFragmentHostViewModelType != null)
			{
				// The host view type is looked up from the host's view model type, and then the
				// fragment is searched for by that type.
				var hostFragmentType = ViewsContainer.GetViewType(attribute.DialogFragmentHostViewModelType);
				var hostFragment = GetFragmentByViewType(hostFragmentType);

				if (hostFragment == null)
				{
					var hostRequest = MvxViewModelRequest.GetDefaultRequest(attribute.DialogFragmentHostViewModelType);
					if (hostFragmentType != null && hostRequest != null)
					{
						PendingRequest = request;
						// The host dialog receives the same presentation values as the child
						// request.
						hostRequest.PresentationValues = request.PresentationValues;
						
						ShowDialogFragment(hostFragmentType, new MvxDialogFragmentPresentationAttribute{ViewType = hostFragmentType, Cancelable = attribute.Cancelable}, hostRequest);
						return Task.FromResult(true);
					}
				}
				else
				{
					// With the host already present, the fragment is shown as a nested fragment of
					// that host through ShowFragment.
					attribute.FragmentHostViewType = hostFragmentType;
				}
			}
				
			// The result of ShowFragment is not awaited, so this method reports true even when
			// ShowFragment returns false.
			ShowFragment(view, attribute, request);
			return Task.FromResult(true);
		}
		
		/// <summary>
		/// Creates a dialog fragment, loads its view model, applies transitions and shows it with
		/// the view type's Java name as tag. Missing inputs are logged and tracked and give false
		/// instead of an exception.
		/// </summary>
		protected override Task<bool> ShowDialogFragment(Type view, MvxDialogFragmentPresentationAttribute attribute, MvxViewModelRequest request)
		{
			var tag = attribute.ViewType.FragmentJavaName();

			// The fragment is created before the null checks. The checks then reject a missing
			// request, fragment or manager together in one message.
			var fragment = CreateFragment(CurrentFragmentManager, attribute, attribute.ViewType);

			if (request == null || fragment == null || CurrentFragmentManager == null)
			{
				var message = $"Error when trying to show DialogFragment. " +
					$"CurrentFragmentManager is null: {CurrentFragmentManager == null}, " +
					$"MvxViewModelRequest is null: {request == null}, " +
					$"LastActivityState: {_lastActivityState.ToString()}, " +
					$"MvxFragmentView is null: {fragment == null}";

				_logger.LogError(message);
				if (Mvx.IoCProvider.TryResolve(out IErrorHandlingService errorService))
				{
					errorService.TrackHandledException(new NullReferenceException(message));
				}

				LastNavigationFailed = true;
				return Task.FromResult(false);
			}

			var dialogFragment = (DialogFragment)fragment;

			// An instance request carries a ready view model. Any other request must name a view
			// model type to load from.
			var instanceRequest = request as MvxViewModelInstanceRequest;
			if (instanceRequest != null)
			{
				if (instanceRequest.ViewModelInstance == null)
				{
					var message = $"Error when trying to show DialogFragment. " +
						$"instanceRequest.ViewModelInstance is null: {instanceRequest.ViewModelInstance == null} " +
						$"LastActivityState: {_lastActivityState.ToString()} " +
						$"MvxFragmentView is null: {fragment == null}";

					_logger.LogError(message);
					if (Mvx.IoCProvider.TryResolve(out IErrorHandlingService errorService))
					{
						errorService.TrackHandledException(new NullReferenceException(message));
					}

					LastNavigationFailed = true;
					return Task.FromResult(false);
				}

				fragment.ViewModel = instanceRequest.ViewModelInstance;
			}
			else
			{
				if (request.ViewModelType == null)
				{
					var message = $"Error when trying to show DialogFragment. " +
						$"request.ViewModelType is null: {request.ViewModelType == null} " +
						$"LastActivityState: {_lastActivityState.ToString()} " +
						$"MvxFragmentView is null: {fragment == null}";
					_logger.LogError(message);

					if (Mvx.IoCProvider.TryResolve(out IErrorHandlingService errorService))
					{
						errorService.TrackHandledException(new NullReferenceException(message));
					}

					LastNavigationFailed = true;
					return Task.FromResult(false);
				}

				fragment.LoadViewModelFrom(request);
			}

			dialogFragment.Cancelable = attribute.Cancelable;

			// The shared-element, animation and back-stack settings are all placed on this
			// transaction before Show commits it.
			var ft = CurrentFragmentManager.BeginTransaction();
			OnBeforeFragmentChanging(ft, dialogFragment, attribute, request);

			// The back-stack entry is placed on this transaction, which Show then commits.
			if(attribute.AddToBackStack)
			{
				ft.AddToBackStack(tag);
			}

			OnFragmentChanging(ft, dialogFragment, attribute, request);

			// Show with a transaction adds the dialog under the tag and commits the transaction
			// itself.
			dialogFragment.Show(ft, tag);

			OnFragmentChanged(ft, dialogFragment, attribute, request);
			
			LastNavigationFailed = false;
			return Task.FromResult(true);
		}
		
		/// <summary>
		/// Adds or replaces a fragment in the container given by the attribute, inside the given
		/// manager. The fragment's tag is the view type's Java name, and the serialized request
		/// goes into its arguments.
		/// </summary>
		protected override void PerformShowFragmentTransaction(FragmentManager fragmentManager, MvxFragmentPresentationAttribute attribute, MvxViewModelRequest request)
		{
			//Fragment name based on tag | Each module is associated with a single fragment type
			var tag = attribute.ViewType.FragmentJavaName();

			IMvxFragmentView fragment = null;

			// Cacheable fragments are reused from the manager by tag. All others are created new.
			if (attribute.IsCacheableFragment)
			{
				fragment = (IMvxFragmentView)fragmentManager.FindFragmentByTag(tag);
			}

			if (fragment == null)
			{
				fragment = CreateFragment(fragmentManager, attribute, attribute.ViewType);
			}

			var androidFragment = fragment.ToFragment();

			// A fragment that is already added is left as it is. The request is not applied again
			// and the flag is not changed.
			if (androidFragment.IsAdded) return;

			var instanceRequest = request as MvxViewModelInstanceRequest;

			if (instanceRequest != null)
			{
				fragment.ViewModel = instanceRequest.ViewModelInstance;
			}

			// The serialized request is stored in the fragment arguments under the MvvmCross
			// bundle key. OnBeforeFragmentChanging relies on the arguments being non-null when it
			// adds shared elements.
			var args = new Bundle();
			var serializedRequest = NavigationSerializer.Serializer.SerializeObject(request);
			args.PutString(MvxAndroidViewPresenter.ViewModelRequestBundleKey, serializedRequest);

			if (fragment != null)
			{
				if (androidFragment.Arguments == null)
				{
					androidFragment.Arguments = args;
				}
				else
				{
					// Existing arguments are emptied and refilled, so values from an earlier show
					// do not remain.
					androidFragment.Arguments.Clear();
					androidFragment.Arguments.PutAll(args);
				}
			}

			var ft = fragmentManager.BeginTransaction();

			OnBeforeFragmentChanging(ft, androidFragment, attribute, request);

			if (attribute.AddToBackStack)
			{
				// With the back stack, the fragment is added on top of whatever the container
				// holds, so popping brings back the previous one. Without it, Replace removes the
				// container's current fragment.
				ft.AddToBackStack(tag);
				OnFragmentChanging(ft, androidFragment, attribute, request);
				ft.Add(attribute.FragmentContentId, androidFragment, tag);
			}
			else
			{
				OnFragmentChanging(ft, androidFragment, attribute, request);
				ft.Replace(attribute.FragmentContentId, androidFragment, tag);
			}

			// CommitAllowingStateLoss lets the show go through even after state has been saved, at
			// the cost of that state not including this change.
			ft.Show(androidFragment).CommitAllowingStateLoss();

			OnFragmentChanged(ft, androidFragment, attribute, request);
			
			LastNavigationFailed = false;
		}

		/// <summary>
		/// Dismisses the dialog fragment found by the view type's tag. It returns false when no
		/// live dialog has that tag.
		/// </summary>
		protected override Task<bool> CloseFragmentDialog(IMvxViewModel viewModel, MvxDialogFragmentPresentationAttribute attribute)
		{
			var fragManager = CurrentFragmentManager;
			string tag = null;
			Fragment fragment = null;
			try
			{
				tag = attribute.ViewType.FragmentJavaName();
				fragment = fragManager.FindFragmentByTag(tag);
				// A dialog whose activity counts as dead is not dismissed and leads to false.
				if (fragment is DialogFragment dialogFragment && !dialogFragment.Activity.IsActivityDead())
				{
					try
					{
						dialogFragment.DismissAllowingStateLoss();
					}
					catch (IllegalArgumentException){}
					LastNavigationFailed = false;
					return Task.FromResult(true);
				}
			}
			catch (NullReferenceException ex)
			{
				// Null manager or attribute values end up here. The tracked parameters record
				// which of them were null.
				var parameters = new Dictionary<string, string>
				{
					{"Method", nameof(CloseFragmentDialog)},
					{"ViewModel", viewModel?.GetType().Name ?? "null"},
					{"tag", tag ?? "null"},
					{"fragment", fragment?.GetType().Name ?? "null"},
					{"attribute", attribute?.ViewType.Name ?? "null"},
					{"LastActivityState", _lastActivityState.ToString()}
				};

				if (fragManager == null)
				{
					parameters.Add("CurrentFragmentManager", "null");
				}

				if (Mvx.IoCProvider.TryResolve(out IErrorHandlingService errorService))
				{
					errorService.TrackHandledException(ex, parameters);
				}

				LastNavigationFailed = true;
			}

			return Task.FromResult(false);
		}

		/// <summary>
		/// Tries to close a hosting dialog first when the attribute names one, and falls back to an
		/// ordinary fragment close.
		/// </summary>
		async Task<bool> CloseAdvancedFragment(IMvxViewModel viewModel, MvxAdvancedFragmentPresentationAttribute attribute)
		{
			if (viewModel == null || attribute == null) return false;

			// The flag first means "has a dialog host" and is then overwritten with the result of
			// closing that dialog.
			var hasClosed = attribute.DialogFragmentHostViewModelType != null;
			if (hasClosed)
			{
				hasClosed = await CloseFragmentDialog(viewModel, attribute);
			}
			if (hasClosed)
			{
				return true;
			}

			return await CloseFragment(viewModel, attribute);
		}

		/// <summary>
		/// Closes a fragment by trying the host's child manager, then the current manager. If
		/// neither succeeds, the current activity is finished.
		/// </summary>
		protected override Task<bool> CloseFragment(IMvxViewModel viewModel, MvxFragmentPresentationAttribute attribute)
		{
			if (attribute?.FragmentHostViewType != null)
			{
				var fragment = GetFragmentByViewType(attribute.FragmentHostViewType);
				if (fragment != null)
				{
					if (TryPerformCloseFragmentTransaction(fragment.ChildFragmentManager, attribute))
					{
						return Task.FromResult(true);
					}
				}
			}

			if (CurrentFragmentManager != null && attribute != null)
			{
				if (TryPerformCloseFragmentTransaction(CurrentFragmentManager, attribute))
				{
					return Task.FromResult(true);
				}
			}

			// When a current activity exists and no fragment transaction succeeds, that activity
			// is finished and the close counts as successful.
			if (CurrentActivity.IsNull()) return Task.FromResult(false);

			((Activity)CurrentActivity)?.Finish();

			return Task.FromResult(true);
		}

		/// <summary>
		/// Adds shared-element transitions and custom animations to a fragment transaction before
		/// the fragment is added.
		/// </summary>
		protected override void OnBeforeFragmentChanging(FragmentTransaction ft, Fragment fragment, MvxFragmentPresentationAttribute attribute, MvxViewModelRequest request)
		{
			if (CurrentActivity is IMvxAndroidSharedElements sharedElementsSource)
			{
				var sharedElements = new List<string>();

				foreach (var sharedElem in sharedElementsSource.FetchSharedElementsToAnimate(attribute, request))
				{
					// Only views that have a transition name are shared. Each is recorded as
					// key:name.
					var name = AndroidX.Core.View.ViewCompat.GetTransitionName(sharedElem.Value);
					if (!string.IsNullOrEmpty(name))
					{
						ft.AddSharedElement(sharedElem.Value, name);
						sharedElements.Add(sharedElem.Key + ":" + name);
					}
				}

				// Pairs are joined with "|". For example, keys logo and title with names hero and
				// header give "logo:hero|title:header".
				if (sharedElements.Count > 0)
					fragment.Arguments.PutString("__sharedElementsKey", string.Join("|", sharedElements));
			}

			// Int32.MinValue means "not set". All four animations are used when all four are set.
			// Otherwise enter and exit alone are used when both are set.
			if (!attribute.EnterAnimation.Equals(Int32.MinValue) && !attribute.ExitAnimation.Equals(Int32.MinValue)
				&& !attribute.PopEnterAnimation.Equals(Int32.MinValue) && !attribute.PopExitAnimation.Equals(Int32.MinValue))
			{
				ft.SetCustomAnimations(attribute.EnterAnimation, attribute.ExitAnimation,
					attribute.PopEnterAnimation, attribute.PopExitAnimation);
			}
			else if (!attribute.EnterAnimation.Equals(Int32.MinValue) && !attribute.ExitAnimation.Equals(Int32.MinValue))
			{
				ft.SetCustomAnimations(attribute.EnterAnimation, attribute.ExitAnimation);
			}

			if (attribute.TransitionStyle != Int32.MinValue)
			{
				ft.SetTransitionStyle(attribute.TransitionStyle);
			}
		}

		protected override void OnFragmentChanged(FragmentTransaction ft, Fragment fragment, MvxFragmentPresentationAttribute attribute, MvxViewModelRequest request)
		{
			_logger.LogTrace("OnFragmentChanged. {FragmentType}", fragment?.GetType());
		}

		protected override void OnFragmentChanging(FragmentTransaction ft, Fragment fragment, MvxFragmentPresentationAttribute attribute, MvxViewModelRequest request)
		{
			_logger.LogTrace("OnFragmentChanging {FragmentType}", fragment?.GetType());
		}

		protected override void OnFragmentPopped(FragmentTransaction ft, Fragment fragment, MvxFragmentPresentationAttribute attribute)
		{
			_logger.LogTrace("OnFragmentPopped {FragmentType}", fragment?.GetType());
		}

		/// <summary>
		/// Looks up a fragment by view type in three steps. First it tries the tag, then an exact
		/// type match among the top-level fragments, and then a recursive tag search through child
		/// managers. Without a current manager, it returns null.
		/// </summary>
		protected override Fragment GetFragmentByViewType(Type type)
		{
			if (CurrentFragmentManager == null) return null;

			var fragmentJavaName = type.FragmentJavaName();
			var fragmentByTag = CurrentFragmentManager.FindFragmentByTag(fragmentJavaName);
			if(fragmentByTag != null) return fragmentByTag;

			// Matches the exact runtime type only; subclasses of the type do not match.
			var fragment = CurrentFragmentManager.Fragments.FirstOrDefault(f => f.GetType() == type);
			if (fragment != null) return fragment;

			return FindFragmentInChildren(fragmentJavaName, CurrentFragmentManager);
		}

		/// <summary>
		/// Depth-first search by tag. Each fragment's child manager is checked before going deeper,
		/// and the first match is returned.
		/// </summary>
		protected override AndroidX.Fragment.App.Fragment FindFragmentInChildren(string fragmentName, FragmentManager fragManager)
		{
			// A null manager, a null list or an empty list all end the search at this level.
			if (!fragManager?.Fragments?.Any() ?? true)
			{
				return null;
			}

			foreach (var frag in fragManager.Fragments)
			{
				var possibleFragment = frag?.ChildFragmentManager?.FindFragmentByTag(fragmentName);
				if (possibleFragment != null)
				{
					return possibleFragment;
				}
				// Deeper levels are searched recursively and a match there is returned.
				possibleFragment = FindFragmentInChildren(fragmentName, frag?.ChildFragmentManager);
				if (possibleFragment != null)
				{
					return possibleFragment;
				}
			}

			return null;
		}

		/// <summary>
		/// Routes a request to the show action registered for its presentation attribute.
		/// </summary>
		public override Task<bool> Show(MvxViewModelRequest request)
		{
			var actionData = GetPresentationAttributeAction(request, out var attribute);

			return actionData.ShowAction(attribute.ViewType, attribute, request);
		}

		/// <summary>
		/// Routes a close to the close action registered for the view model's attribute. A null
		/// view model, a missing attribute or a missing action each give false with a warning.
		/// </summary>
		public override Task<bool> Close(IMvxViewModel viewModel)
		{
			if (viewModel == null)
			{
				// this shouldn't be ignored but at this stage we should just return as gracefully as we can
				// and log a warning to indicate that we should try to not arrive at this point in the app.
				_logger?.LogWarning("TMPresenter.Close(IMvxViewModel) viewModel argument is null.");
				return Task.FromResult(false);
			}

			var actionData = GetPresentationAttributeAction(new MvxViewModelInstanceRequest(viewModel), out var attribute);
			if (attribute == null)
			{
				_logger?.LogWarning("TMPresenter.Close(IMvxViewModel) GetPresentationAttribute returned a null MvxPresentationAttribute.");
				return Task.FromResult(false);
			}

			if (actionData?.CloseAction is null)
			{
				_logger?.LogWarning("TMPresenter.Close(IMvxViewModel) MvxPresentationAttribute CloseAction is null.");
				return Task.FromResult(false);
			}
				
			return actionData.CloseAction((viewModel), attribute);
		}

		/// <summary>
		/// Starts the activity with the attribute's extras and transition options. It then finishes
		/// the current activity if its exact type is listed in AlwaysFinishActivityTypes.
		/// </summary>
		protected override Task<bool> ShowActivity(Type view, MvxActivityPresentationAttribute attribute, MvxViewModelRequest request)
		{
			var intent = CreateIntentForRequest(request);
			if (intent == null || attribute == null)
				return Task.FromResult(false);

			if (attribute.Extras != null)
				intent.PutExtras(attribute.Extras);

			ShowIntent(intent, CreateActivityTransitionOptions(intent, attribute, request));

			// The current activity is read after ShowIntent, so the activity that was in front
			// when the intent was sent is the one finished.
			if (AlwaysFinishActivityTypes != null && CurrentActivity?.GetType() is { } currentActivityType
				&& AlwaysFinishActivityTypes.Contains(currentActivityType))
			{
				CurrentActivity.Finish();
			}

			return Task.FromResult(true);
		}
		
		//-------------------------------------------------------------------------------
		//                          Helper functions
		//-------------------------------------------------------------------------------
		TViewType NextSubviewOfType<TViewType>(ViewGroup viewGroup)
			where TViewType : View
		{
			// Searches the view tree depth-first for the first view of the requested type.
			// Children are visited from the last index down to the first.
			if (viewGroup == null)
			{
				return null;
			}

			var childCount = viewGroup.ChildCount;

			// Visiting from the highest index first prefers children added later. A match inside a
			// child group is returned before earlier siblings are looked at.
			for (var i = childCount; i >= 0; i--)
			{
				var nextView = viewGroup.GetChildAt(i);
				if (nextView is TViewType match) return match;

				if (nextView is ViewGroup groupView)
				{
					var next = NextSubviewOfType<TViewType>(groupView);
					if (next != null)
					{
						return next;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Returns the child fragment manager of the fragment with the given tag. If that fragment
		/// shows a pager with caching adapter, it returns the child manager of the current page's
		/// fragment, but only when that page has children of its own.
		/// </summary>
		FragmentManager FindActiveFragmentManager(string fragmentTag)
		{
			if (CurrentFragmentManager == null) return null;

			if (CurrentFragmentManager.FindFragmentByTag(fragmentTag) is Fragment topFragment)
			{
				// When the tagged fragment has no child fragments, the pager search is skipped and
				// its child manager is returned.
				if (topFragment.ChildFragmentManager.Fragments.Count > 0)
				{
					if (topFragment.View is ViewGroup viewGroup)
					{
						if (NextSubviewOfType<ViewPager>(viewGroup) is ViewPager viewPager)
						{
							// The count check keeps the index in range. For example, CurrentItem 1
							// needs at least 2 entries.
							if (viewPager.Adapter is MvxCachingFragmentStatePagerAdapter adapter && 
							    adapter.FragmentsInfo != null && 
							    adapter.FragmentsInfo.Count >= viewPager.CurrentItem + 1)
							{
								var currentFragInfo = adapter.FragmentsInfo[viewPager.CurrentItem];
								var pageFragment = topFragment.ChildFragmentManager.FindFragmentByTag(currentFragInfo.Tag);
								// The page's own child manager is preferred only when it holds
								// fragments. Otherwise the tagged fragment's child manager is
								// used.
								return pageFragment?.ChildFragmentManager?.Fragments.Count > 0 
									? pageFragment.ChildFragmentManager 
									: topFragment.ChildFragmentManager;
							}

							return topFragment.ChildFragmentManager;
						}

						return topFragment.ChildFragmentManager;
					}
				}

				return topFragment.ChildFragmentManager;
			}
			return null;
		}
		
		/// <summary>Finds the MvvmCross CachingFragmentStatePagerAdapter (ViewPager adapter) within the ViewGroup, then returns the matching FragmentManager for the current item.</summary>
		/// <param name="viewGroup">The ViewGroup to look for a ViewPager (and an associated Adapter).</param>
		/// <param name="startedByViewModelType">The ViewModel type which initiated navigation to this particular module.</param>
		/// <returns>null or the FragmentManager for the current active module fragment.</returns>
		FragmentManager FindActiveFragmentManager(ViewGroup viewGroup, Type startedByViewModelType = null)
		{
			if(viewGroup == null)
			{
				return null;
			}

			// With no ViewPager in the tree, the activity's fragment manager is the active one.
			if(NextSubviewOfType<ViewPager>(viewGroup) is not ViewPager viewPager)
			{
				return CurrentFragmentManager;
			}

			if (viewPager.Adapter is not MvxCachingFragmentStatePagerAdapter adapter)
			{
				_logger.LogDebug("FindActiveFragmentManager did find a ViewPager, but the adapter was not a MvxCachingFragmentStatePagerAdapter");
				return null;
			}

			if (adapter?.FragmentsInfo == null || !adapter.FragmentsInfo.Any())
			{
				_logger.LogDebug("FindActiveFragmentManager did find a ViewPager Adapter, but it was empty");
				return null;
			}

			MvxViewPagerFragmentInfo currentFragInfo = null;
			// A given view model type selects the page whose request started with it. Otherwise
			// the pager's current item is used, if it is in range.
			if (startedByViewModelType != null)
				currentFragInfo = adapter.FragmentsInfo.FirstOrDefault(fi => fi.Request.ViewModelType == startedByViewModelType);
			else if (adapter.FragmentsInfo.Count >= viewPager.CurrentItem + 1) 
				currentFragInfo = adapter.FragmentsInfo[viewPager.CurrentItem];

			if(currentFragInfo == null)
			{
				_logger.LogDebug($"FindActiveFragmentManager did find a ViewPager Adapter, but could not match any FragmentsInfo (viewPager.CurrentItem: {viewPager.CurrentItem}, startedByViewModelType: {startedByViewModelType})");
				return null;
			}

			// The chosen page's tag is resolved against the current manager through the tag
			// overload, which can go one pager level deeper.
			return FindActiveFragmentManager(currentFragInfo.Tag);
		}
	}
}
