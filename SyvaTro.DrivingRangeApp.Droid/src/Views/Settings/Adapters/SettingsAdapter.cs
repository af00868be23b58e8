/*
 * Shows a list of settings models in a RecyclerView, one row per model, and picks each row's
 * layout from the model's runtime type. GetItemViewType maps each model to one of five integer
 * view types. OnCreateViewHolder inflates the matching layout and wraps it in a private view
 * holder. OnBindViewHolder casts the model back to its concrete type and passes it to that
 * holder's Bind. Each bound row's click goes through OnRowClicked, which finds the row's position
 * through the RecyclerView captured on attach and passes the model at that position to the
 * constructor's callback.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Models.Settings.SettingsModels;

namespace SyvaTro.DrivingRangeApp.Droid.Views.Settings.Adapters
{
    public class SettingsAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// View type ids: GetItemViewType returns them and OnCreateViewHolder switches on them, so
        /// both must use the same set.
        /// </summary>
        const int HeaderView = 0;
        const int ItemView = 1;
        const int SelectableView = 2;
        const int SwitchView = 3;
        const int SummaryView = 4;

        /// <summary>
        /// The caller's list is stored by reference, not copied, so ItemCount and every lookup read
        /// its current contents.
        /// </summary>
        private readonly List<ISettingsModel> _models;
        private readonly Action<ISettingsModel> _onRowClicked;
        private RecyclerView _recyclerView;

        public SettingsAdapter(List<ISettingsModel> models, Action<ISettingsModel> onRowClicked)
        {
            _models = models;
            _onRowClicked = onRowClicked;
        }

        /// <summary>
        /// Keeps the RecyclerView so OnRowClicked can turn a clicked view into an adapter position.
        /// </summary>
        public override void OnAttachedToRecyclerView(RecyclerView recyclerView)
        {
            _recyclerView = recyclerView;
            base.OnAttachedToRecyclerView(recyclerView);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // Recycled holders are bound many times; removing the handler before adding it leaves
            // exactly one subscription per view instead of one more each bind.
            holder.ItemView.Click -= OnRowClicked;
            holder.ItemView.Click += OnRowClicked;

            // Each case casts the model with as, so a model of an unexpected type reaches Bind as
            // null, and Bind then does nothing because of its null-conditional Let.
            switch (holder)
            {
                case ItemViewHolder itemViewHolder:
                    itemViewHolder.Bind(_models[position] as SettingsItemModel);
                    break;

                case HeaderViewHolder headerViewHolder:
                    headerViewHolder.Bind(_models[position] as SettingsHeaderModel);
                    break;

                case SwitchViewHolder switchViewHolder:
                    switchViewHolder.Bind(_models[position] as SettingsToggleModel);
                    break;

                case SelectableViewHolder selectableViewHolder:
                    selectableViewHolder.Bind(_models[position] as SettingsSelectableItemModel);
                    break;

                case SummaryViewHolder summaryViewHolder:
                    summaryViewHolder.Bind(_models[position] as SettingsSummaryModel);
                    break;
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Inflating with attachToRoot false leaves the new view detached, because the
            // RecyclerView adds it to the parent itself.
            switch (viewType)
            {
                case HeaderView:
                {
                    var headerView = LayoutInflater
                        .From(parent.Context)
                        ?.Inflate(Resource.Layout.settings_row_header_view, parent, false);
                    return new HeaderViewHolder(headerView);
                }
                case ItemView:
                {
                    var itemView = LayoutInflater
                        .From(parent.Context)
                        ?.Inflate(Resource.Layout.settings_row_item_view, parent, false);
                    return new ItemViewHolder(itemView);
                }
                case SelectableView:
                {
                    var selectableView = LayoutInflater
                        .From(parent.Context)
                        ?.Inflate(Resource.Layout.settings_row_selectable_item_view, parent, false);
                    return new SelectableViewHolder(selectableView);    
                }
                case SwitchView:
                {
                    var switchView = LayoutInflater
                        .From(parent.Context)
                        ?.Inflate(Resource.Layout.settings_row_toggle_view, parent, false);
                    return new SwitchViewHolder(switchView);
                }

                case SummaryView:
                {
                    var summaryView = LayoutInflater
                        .From(parent.Context)
                        ?.Inflate(Resource.Layout.settings_row_summary_view, parent, false);
                    return new SummaryViewHolder(summaryView);
                }
                // Reached only for an id that GetItemViewType never returns.
                default: throw new ArgumentOutOfRangeException(nameof(viewType), viewType, null);
            }
        }

        public override int ItemCount => _models.Count;

        public override int GetItemViewType(int position)
        {
            var item = _models[position];
            // The arms are tested from top to bottom and the first match wins. For example, if a
            // toggle model were also a SettingsItemModel, moving the SettingsItemModel arm above
            // it would give that row the plain item layout. A model that matches no arm throws
            // here, before any holder is created.
            var itemViewType = item switch
            {
                SettingsHeaderModel _ => HeaderView,
                SettingsSelectableItemModel _ => SelectableView,
                SettingsToggleModel _ => SwitchView,
                SettingsItemModel _ => ItemView,
                SettingsSummaryModel _ => SummaryView,
                _ => throw new ArgumentException("Not Supported view type item", item.ToString())
            };

            return itemViewType;
        }

        private void OnRowClicked(object sender, EventArgs e)
        {
            // If the adapter was never attached, _recyclerView is null and the position falls back
            // to 0, so the first model is reported.
            var position = _recyclerView?.GetChildAdapterPosition((View) sender) ?? 0;
            _onRowClicked.Invoke(_models[position]);
        }

        private class ItemViewHolder: RecyclerView.ViewHolder
        {
            private readonly TextView _titleTextView;

            public ItemViewHolder(View itemView) : base(itemView)
            {
                // The title view is looked up once, when the holder is created, and reused on
                // every rebind. A layout without it leaves the field null, and Bind skips it.
                _titleTextView = itemView?.FindViewById<TextView>(Resource.Id.title);
            }

            public void Bind(SettingsItemModel settingsItemModel)
            {
                settingsItemModel?.Let(it => _titleTextView?.SetText(it.Text));
            }
        }
        
        private class HeaderViewHolder: RecyclerView.ViewHolder
        {
            private readonly TextView _titleTextView;

            public HeaderViewHolder(View itemView) : base(itemView)
            {
                _titleTextView = itemView?.FindViewById<TextView>(Resource.Id.title);
            }

            public void Bind(SettingsHeaderModel settingsHeaderModel)
            {
                settingsHeaderModel?.Let(it => _titleTextView?.SetText(it.Text));
            }
        }

        private class SwitchViewHolder : RecyclerView.ViewHolder
        {
            private readonly TextView _titleTextView;
            /// <summary>
            /// The switch is looked up by its own id; when the holder is recycled, each Bind
            /// overwrites its checked state and command with the new model's values.
            /// </summary>
            private readonly Shared.Extensions.QuavitoSwitchCompat _switch;

            public SwitchViewHolder(View itemView) : base(itemView)
            {
                _titleTextView = itemView?.FindViewById<TextView>(Resource.Id.title);
                _switch = itemView?.FindViewById<Shared.Extensions.QuavitoSwitchCompat>(Resource.Id.switchChoice);
            }

            public void Bind(SettingsToggleModel settingsToggleModel)
            {
                // Title, checked state and the value-changed command are all reset from the model,
                // so nothing from the row's previous model stays on the recycled view.
                settingsToggleModel?.Let(it =>
                {
                    _titleTextView?.SetText(it.Text);
                    _switch?.SetChecked(it.IsToggled);
                    _switch?.SetValueChangedCommand(it.ValueChangedCommand);
                });
            }
        }

        private class SelectableViewHolder : RecyclerView.ViewHolder
        {
            private readonly TextView _titleTextView;
            private readonly ImageView _checkmarkImageView;

            public SelectableViewHolder(View itemView) : base(itemView)
            {
                _titleTextView = itemView?.FindViewById<TextView>(Resource.Id.title);
                _checkmarkImageView = itemView?.FindViewById<ImageView>(Resource.Id.checkmarkImageView);
            }

            public void Bind(SettingsSelectableItemModel settingsSelectableItemModel)
            {
                settingsSelectableItemModel?.Let(it =>
                {
                    _titleTextView?.SetText(it.Text);
                    // Passes the model's IsSelected flag to the checkmark's IsVisible extension,
                    // so the mark follows the selection each time the row is rebound.
                    _checkmarkImageView?.IsVisible(it.IsSelected);
                });
            }
        }

        private class SummaryViewHolder : RecyclerView.ViewHolder
        {
            private readonly TextView _summaryTextView;

            public SummaryViewHolder(View itemView) : base(itemView)
            {
                // Unlike the other holders, this one reads the summaryText view rather than title,
                // matching the summary row layout inflated in OnCreateViewHolder.
                _summaryTextView = itemView?.FindViewById<TextView>(Resource.Id.summaryText);
            }

            public void Bind(SettingsSummaryModel settingsSummaryModel)
            {
                settingsSummaryModel?.Let(it => _summaryTextView?.SetText(it.Text));
            }
        }
    }
}
