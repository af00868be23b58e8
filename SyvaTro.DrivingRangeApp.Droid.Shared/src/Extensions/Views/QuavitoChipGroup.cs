/*
 * A Material ChipGroup whose chips come from an MvvmCross adapter and are bound through
 * ItemsSource and ItemTemplateId. The adapter's DataSetChanged event rebuilds the children through
 * UpdateDataSetFromChange. Removed children have their bindings cleared. Checking a chip runs
 * ItemClicked with that chip's data context, read from its Tag.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Input;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Google.Android.Material.Chip;
using MvvmCross.Binding;
using MvvmCross.Binding.Attributes;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using View = Android.Views.View;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views
{
	[Register("syvatro.drivingrangeapp.views.QuavitoChipGroup")]
	public class QuavitoChipGroup
		: ChipGroup, IMvxWithChangeAdapter
	{
		private bool _isDisposed;
		private IMvxAdapterWithChangedEvent _adapter;

		[MvxSetToNullAfterBinding]
		public IEnumerable ItemsSource
		{
			get
			{
				return Adapter?.ItemsSource;
			}
			set
			{
				// With no adapter set, the assigned source is dropped.
				if (Adapter != null) Adapter.ItemsSource = value;
			}
		}
		public int ItemTemplateId
		{
			get
			{
				return Adapter.ItemTemplateId;
			}
			set
			{
				if (Adapter != null) Adapter.ItemTemplateId = value;
			}
		}

		public ICommand ItemClicked { get; set; }
		public IMvxAdapterWithChangedEvent Adapter
		{
			get
			{
				return _adapter;
			}
			set
			{
				// Swapping adapters carries ItemsSource and ItemTemplateId over to the new
				// adapter. The old adapter is unsubscribed before its ItemsSource is cleared at
				// the end, so clearing it does not reach this group.
				var oldAdapter = _adapter;
				if (oldAdapter == value)
					return;

				if (oldAdapter != null)
				{
					oldAdapter.DataSetChanged -= AdapterOnDataSetChanged;
					if (value != null)
					{
						value.ItemsSource = oldAdapter.ItemsSource;
						value.ItemTemplateId = oldAdapter.ItemTemplateId;
					}
				}

				_adapter = value;
				if (_adapter != null)
				{
					_adapter.DataSetChanged += AdapterOnDataSetChanged;
				}
				else
				{
					MvxBindingLog.Warning("Setting Adapter to null is not recommended - you may lose ItemsSource binding when doing this");
				}

				if (oldAdapter != null)
				{
					oldAdapter.ItemsSource = null;
				}
			}
		}

		protected QuavitoChipGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{

		}

		/// <summary>
		/// The binding context argument is not used, and null attributes are passed on.
		/// </summary>
		public QuavitoChipGroup(Context context, IMvxAndroidBindingContext bindingContext)
			: this(context, null, new MvxAdapterWithChangedEvent(context))
		{
		}
		public QuavitoChipGroup(Context context, IAttributeSet attrs)
			: this(context, attrs, new MvxAdapterWithChangedEvent(context))
		{
		}
		public QuavitoChipGroup(Context context, IAttributeSet attrs, IMvxAdapterWithChangedEvent adapter)
			: base(context, attrs)
		{
			// The template id comes from the layout attributes and is applied to the adapter just
			// assigned.
			var itemTemplateId = MvxAttributeHelpers.ReadListItemTemplateId(context, attrs);

			if (adapter != null)
			{
				Adapter = adapter;
				Adapter.ItemTemplateId = itemTemplateId;
			}

			ChildViewRemoved += OnChildViewRemoved;
			CheckedChange += OnChipChecked;
		}

		private void OnChipChecked(object sender, CheckedChangeEventArgs e)
		{
			// e.P1 is the id of the checked chip; if no chip is found, the tag is null and nothing
			// runs. The Tag must hold an IMvxListItemView to supply the data context.
			var view = e.P0.FindViewById<Chip>(e.P1)?.Tag;
			if (!(view is IMvxListItemView mvxListItemView))
				return;
			var dataContext = mvxListItemView.DataContext;
			
			if (ItemClicked != null && ItemClicked.CanExecute(dataContext))
				ItemClicked.Execute(dataContext);
		}

		protected override void Dispose(bool disposing)
		{
			// This guard makes repeated Dispose calls do nothing.
			if (_isDisposed)
				return;

			if (disposing)
			{
				if (_adapter != null)
				{
					_adapter.DataSetChanged -= AdapterOnDataSetChanged;
				}
				ChildViewRemoved -= OnChildViewRemoved;
			}

			_isDisposed = true;

			base.Dispose(disposing);
		}

		private static void OnChildViewRemoved(object sender, ChildViewRemovedEventArgs childViewRemovedEventArgs)
		{
			// A removed child that owns a binding context has its bindings dropped.
			if (childViewRemovedEventArgs.Child is IMvxBindingContextOwner owner)
				owner.ClearAllBindings();
		}

		private void AdapterOnDataSetChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			this.UpdateDataSetFromChange(sender, e);
		}
	}
}
