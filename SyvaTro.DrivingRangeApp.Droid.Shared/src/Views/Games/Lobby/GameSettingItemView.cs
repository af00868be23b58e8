/*
 * Shows one lobby game-setting row inside a RecyclerView and lets the user change its selected
 * option. The constructor looks up views and fonts, builds the option controls, then queues
 * bindings for the title, description, round number and row visibility. SetOptionsView clears and
 * rebuilds the option controls on each call: the round-number setting gets a -/+ stepper, and any
 * other setting gets one view per option. The click handlers change the row's SelectedOption and
 * then run the tab view model's SettingsChangedCommand so the tab learns of the change. They act
 * on the GameSettingItem field, so a reused holder needs BindItem before it handles clicks for a
 * new row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.Attributes;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.ViewModels;
using MvvmCross.Converters;
using SyvaTro.DrivingRangeApp.Droid.Shared.Converters;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Models.Games.GameSettings;
using SyvaTro.DrivingRangeApp.ViewModels.Games;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Games.Lobby
{
    public partial class GameSettingItemView : MvxRecyclerViewHolder
    {
        /// <summary>
        /// Row view model this holder is bound to now; every click handler reads and writes its
        /// Options and SelectedOption.
        /// </summary>
        private GameSettingItemViewModel GameSettingItem;
        /// <summary>
        /// Tab-level view model shared by all rows; the handlers call it through ?. so a null value
        /// just skips SettingsChangedCommand.
        /// </summary>
        private readonly GamesSettingsTabViewModel GamesSettingsTabViewModel;

        private TextView _tvTitle;
        private TextView _tvDescription;
        private TextView _tvRoundNumber;
        private LinearLayout _llOptions;
        private Typeface _titleTypeface;
        private Typeface _regularTypeFace;

        public GameSettingItemView(View itemView, MvxAndroidBindingContext itemBindingContext, GameSettingItemViewModel item, GamesSettingsTabViewModel viewModel) : base(itemView, itemBindingContext)
        {
            GameSettingItem = item;
            GamesSettingsTabViewModel = viewModel;

            InitializeUi();
            // The first time the cell is created. Then we wont be able to get the descriptions etc. correctly.
            SetOptionsView(item.Options);
            // DelayBind holds the binding set back until the holder's binding context receives a
            // data context, so the bindings follow the bound row.
            InitializeBindings();
        }

        /// <summary>
        /// Points the holder at the row it is bound to and builds that row's option controls.
        /// </summary>
        public void BindItem(GameSettingItemViewModel item)
        {
            GameSettingItem = item;
            SetOptionsView(item.Options);
        }
        /// <summary>
        /// Rebuilds the option controls when SelectedOption changes, matched by the property name
        /// string; any other property change is ignored.
        /// </summary>
        private void GameSettingItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedOption")
            {
                SetOptionsView(GameSettingItem.Options);
            }
        }
        private void InitializeBindings()
        {
            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<GameSettingItemView, GameSettingItemViewModel>();
                set.Bind(_tvTitle)
                    .For(v => v.Text)
                    .To(vm => vm.Title);
                // The converter is given the property name and shows the selected option's
                // Description, not the option object itself.
                set.Bind(_tvDescription)
                    .For(v => v.Text)
                    .To(vm => vm.SelectedOption)
                    .WithConversion(new PropertyValueToStringConverter(nameof(GameSettingOption.Description)));
                // A row whose AdjustableByUser is false is set to Gone, so it takes no space in
                // the list.
                set.Bind(ItemView)
                    .For(v => v.Visibility)
                    .To(vm => vm.AdjustableByUser)
                    .WithConversion(new VisibilityConverter(normalFlag: ViewStates.Visible, hideFlag: ViewStates.Gone));
                // Only RenderRoundNumberSelectionOptionView assigns _tvRoundNumber, so this
                // targets whichever TextView the field holds when the delayed set is applied.
                set.Bind(_tvRoundNumber)
                    .For(v => v.Text)
                    .To(vm => vm.SelectedOption)
                    .WithConversion(new PropertyValueToStringConverter(nameof(GameSettingOption.Value)));
                set.Apply();
            });
        }
        private void InitializeUi()
        {
            _titleTypeface = TypefaceHelper.TitleFont(ItemView.Context.Assets);
            _regularTypeFace = TypefaceHelper.Regular(ItemView.Context.Assets);

            _tvTitle = ItemView.FindViewById<TextView>(Resource.Id.tvTitle);
            _tvTitle.Typeface = _regularTypeFace;

            _tvDescription = ItemView.FindViewById<TextView>(Resource.Id.tvDescription);
            _tvDescription.SetTypeface(_regularTypeFace, TypefaceStyle.Italic);

            ItemView.SetBackgroundColor(Android.Graphics.Color.Transparent);
         }

        /// <summary>
        /// Inflates the stepper with ItemView only as the layout-params parent (attachToRoot
        /// false); SetOptionsView adds the result to the options container.
        /// </summary>
        private View RenderRoundNumberSelectionOptionView()
        {
            LayoutInflater layoutInflater = (LayoutInflater)ItemView.Context.GetSystemService(Context.LayoutInflaterService);
            View result = layoutInflater.Inflate(Resource.Layout.GameLobbySettingRoundSelection, (LinearLayout)ItemView, false);
            // The current value comes from the options' Selected flags, not SelectedOption; with
            // no flagged option the label is not fetched and _tvRoundNumber keeps its earlier
            // value.
            var selectedOption = GameSettingItem.Options.FirstOrDefault(o => o.Selected);
            if (selectedOption != null)
            {
                _tvRoundNumber = result.FindViewById<TextView>(Resource.Id.tvRoundNumber);
                _tvRoundNumber.Text = selectedOption.Value.ToString();
                _tvRoundNumber.SetTestIdentifier("GameLobby_Settings_RoundNumber");
            }

            Button btnDecrease = result.FindViewById<Button>(Resource.Id.btnDecrease);
            btnDecrease.SetTestIdentifier("GameLobby_Settings_DecreaseRoundNumber");
            btnDecrease.Text = "-";
            // Removing before adding leaves a single Click subscription per button.
            btnDecrease.Click -= BtnDecrease_Click;
            btnDecrease.Click += BtnDecrease_Click;

            Button btnIncrease = result.FindViewById<Button>(Resource.Id.btnIncrease);
            btnIncrease.SetTestIdentifier("GameLobby_Settings_IncreaseRoundNumber");
            btnIncrease.Text = "+";
            btnIncrease.Click -= BtnIncrease_Click;
            btnIncrease.Click += BtnIncrease_Click;

            return result;
        }

        /// <summary>
        /// Moves the selection one step forward in list order; with values 1, 2, 3 and 2 flagged,
        /// SelectedOption becomes 3, while with 3 flagged the index 2 is not below Count - 1 = 2
        /// and nothing changes.
        /// </summary>
        private void BtnIncrease_Click(object sender, EventArgs e)
        {
            if (_tvRoundNumber != null && GameSettingItem.Options != null)
            {
                var selectedOption = GameSettingItem.Options?.FirstOrDefault(o => o.Selected);
                if (selectedOption != null && GameSettingItem.Options.IndexOf(selectedOption) < GameSettingItem.Options.Count - 1)
                {
                    GameSettingItem.SelectedOption = GameSettingItem.Options[GameSettingItem.Options.IndexOf(selectedOption) + 1];
                    GamesSettingsTabViewModel?.SettingsChangedCommand.Execute();
                }
            }
        }

        /// <summary>
        /// Mirror of the increase handler; with values 1, 2, 3 and 1 flagged, index 0 is not above
        /// 0, so the selection stays.
        /// </summary>
        private void BtnDecrease_Click(object sender, EventArgs e)
        {
            if (_tvRoundNumber != null && GameSettingItem.Options != null)
            {
                var selectedOption = GameSettingItem.Options?.FirstOrDefault(o => o.Selected);
                if (selectedOption != null && GameSettingItem.Options.IndexOf(selectedOption) > 0)
                {
                    GameSettingItem.SelectedOption = GameSettingItem.Options[GameSettingItem.Options.IndexOf(selectedOption) - 1];
                    GamesSettingsTabViewModel?.SettingsChangedCommand.Execute();
                }
            }
        }

        /// <summary>
        /// IndexOf returns -1 for an option not in the list, so both helpers are false for it as
        /// well as for an empty list.
        /// </summary>
        private bool IsLastOption(GameSettingOption gameSettingOption) =>
            GameSettingItem.Options.Count > 0 && GameSettingItem.Options.IndexOf(gameSettingOption) == GameSettingItem.Options.Count - 1;

        private bool IsFirstOption(GameSettingOption gameSettingOption) =>
            GameSettingItem.Options.Count > 0 && GameSettingItem.Options.IndexOf(gameSettingOption) == 0;

        /// <summary>
        /// The container is looked up and cleared on each call, so repeated calls replace the old
        /// controls instead of appending; a null GameSettingItem falls through to the per-option
        /// branch.
        /// </summary>
        private void SetOptionsView(List<GameSettingOption> options)
        {
            _llOptions = ItemView.FindViewById<LinearLayout>(Resource.Id.llOptions);
            _llOptions.RemoveAllViews();
            if (GameSettingItem?.GameSettingId == "TM_1_RoundNumberSetting")
            {
                _llOptions.AddView(RenderRoundNumberSelectionOptionView());
            }
            else
            {
                foreach (GameSettingOption o in options)
                {
                    _llOptions.AddView(RenderGameDistanceSettingOptionView(o));
                }
            }
        }

        /// <summary>
        /// Maps the four known icon names to drawable ids; null, empty or any other name gives 0.
        /// </summary>
        private int MapImageName(string imagename)
        {
            if (!string.IsNullOrEmpty(imagename))
            {
                if (imagename.Equals("ic_distance_setting_total_black"))
                {
                    return Resource.Drawable.ic_distance_setting_total_black;
                }
                else if (imagename.Equals("ic_distance_setting_total_white"))
                {
                    return Resource.Drawable.ic_distance_setting_total_white;
                }
                else if (imagename.Equals("ic_distance_setting_carry_black"))
                {
                    return Resource.Drawable.ic_distance_setting_carry_black;
                }
                else if (imagename.Equals("ic_distance_setting_carry_white"))
                {
                    return Resource.Drawable.ic_distance_setting_carry_white;
                }
            }
            return 0;
        }

        /// <summary>
        /// The clicked view's Tag holds an option value, compared as strings to every option's
        /// Value. Each option whose string matches is flagged Selected and all others are cleared.
        /// The controls are rebuilt from those flags, and then SelectedOption is set to the first
        /// match, or null if none matches.
        /// </summary>
        private void SettingOptionView_Click(object sender, EventArgs e)
        {
            var senderView = sender as View;
            var clickedValue = senderView.Tag;
            if (clickedValue != null && GameSettingItem != null)
            {
                foreach (GameSettingOption o in GameSettingItem.Options)
                {
                    if (o.Value.ToString() != clickedValue.ToString())
                    {
                        o.Selected = false;
                    }
                    else
                    {
                        o.Selected = true;
                    }
                }
                SetOptionsView(GameSettingItem.Options);
                GameSettingItem.SelectedOption = GameSettingItem.Options.Find(x => x.Value.ToString() == clickedValue.ToString());
                GamesSettingsTabViewModel?.SettingsChangedCommand.Execute();
            }
        }
    }
}
