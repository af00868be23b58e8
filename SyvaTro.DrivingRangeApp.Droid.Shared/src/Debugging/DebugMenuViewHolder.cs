/*
 * Row view for one debug menu item: a single button whose text, dropdown arrow and actions are
 * bound from a DebugMenuItem. The constructor finds the button before it applies the bindings,
 * because the IsDropdown setter and the Text binding both need the button to exist. Click handlers
 * are attached when the row enters the window and removed when it leaves, so a recycled row does
 * not collect duplicate handlers. A tap prefers ActionCommand and falls back to ShowOptions. A
 * long press does the reverse: it prefers ShowOptions and falls back to LongPressActionCommand.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using SyvaTro.DrivingRangeApp.Debugging.Models;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Debugging
{
    public class DebugMenuViewHolder : MvxRecyclerViewHolder
    {
        private bool _isDropdown;
        private Button _debugMenuButton;

        /// <summary>
        /// Filled by binding from the item. It is invoked with null from both click paths, so no
        /// option dictionary is supplied from this row.
        /// </summary>
        public Action<IDictionary<string, string>?>? ShowOptions { get; set; }

        public IMvxCommand? ActionCommand { get; set; }

        public IMvxCommand? LongPressActionCommand { get; set; }

        public bool IsDropdown
        {
            get => _isDropdown;
            // Any value set before the button is found is dropped, not stored. true puts an
            // up-arrow icon at the button's end; false clears all four compound drawables.
            set
            {
                if (_debugMenuButton == null)
                {
                    return;
                }
                
                _isDropdown = value;

                if (_isDropdown)
                {
                    var icon = ContextCompat.GetDrawable(_debugMenuButton.Context, Resource.Drawable.ic_baseline_keyboard_arrow_up_24px);
                    _debugMenuButton?.SetCompoundDrawablesWithIntrinsicBounds(null, null, icon, null);
                }
                else
                {
                    _debugMenuButton?.SetCompoundDrawablesWithIntrinsicBounds(null, null, null, null);
                }
            }
        }

        public DebugMenuViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            InitializeUi(itemView);
            InitializeBindings();
        }

        private void InitializeBindings()
        {
            var set = this.CreateBindingSet<DebugMenuViewHolder, DebugMenuItem>();
            
            set.Bind(_debugMenuButton).For(v => v.Text).To(vm => vm.Title);
            // These bindings target the holder's own properties rather than a view, so the item's
            // values arrive at the IsDropdown setter and at the fields that the click handlers
            // read.
            set.Bind().For(v => v.IsDropdown).To(vm => vm.IsDropdown);
            set.Bind().For(v => v.ShowOptions).To(vm => vm.ShowOptions);
            set.Bind().For(v => v.ActionCommand).To(vm => vm.ActionCommand);
            set.Bind().For(v => v.LongPressActionCommand).To(vm => vm.LongPressActionCommand);
            
            set.Apply();
        }

        public override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            if (_debugMenuButton != null)
            {
                _debugMenuButton.Click += OnClick;
                _debugMenuButton.LongClick += OnLongClick;
            }
        }
        
        public override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
            if (_debugMenuButton != null)
            {
                _debugMenuButton.Click -= OnClick;
                _debugMenuButton.LongClick -= OnLongClick;
            }
        }

        /// <summary>
        /// If ActionCommand is set, a tap only executes it, with the button as the parameter.
        /// Otherwise the tap opens the options.
        /// </summary>
        private void OnClick(object? sender, EventArgs e)
        {
            if (ActionCommand != null)
            {
                ActionCommand.Execute(sender);
                return;
            }

            ShowOptions?.Invoke(null);
        }

        /// <summary>
        /// If ShowOptions is set, a long press only opens the options. Otherwise it executes
        /// LongPressActionCommand.
        /// </summary>
        private void OnLongClick(object? sender, View.LongClickEventArgs e)
        {
            if (ShowOptions != null)
            {
                ShowOptions?.Invoke(null);
                return;
            }

            LongPressActionCommand?.Execute(sender);
        }
        
        private void InitializeUi(View view)
        {
            _debugMenuButton = view.FindViewById<Button>(Resource.Id.debug_menu_view_holder_button);
        }
    }
}
