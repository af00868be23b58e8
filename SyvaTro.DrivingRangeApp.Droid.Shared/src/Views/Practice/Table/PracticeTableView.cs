/*
 * Builds the table mode of the practice screen: a club selector strip, a delete-shot card and a
 * PracticeTableContentView, all driven by one PracticeViewModel. The constructor inflates the UI,
 * then fills the table from the view model's current collection and sets up its header.
 * ReloadClubButtons rebuilds one tappable cell per club and highlights the selected one; a tap
 * runs TableChangeClubCommand with the club whose name matches. UpdateContentData rebuilds the row
 * list and puts the average and consistency rows first when the collection calls for them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.CardView.Widget;
using AndroidX.Core.Content;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Droid.Shared.Extensions;
using SyvaTro.DrivingRangeApp.Models;
using SyvaTro.DrivingRangeApp.Models.Clubs;
using SyvaTro.DrivingRangeApp.Models.SelectableViews;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.ViewModels.Practice;
using SyvaTro.DrivingRangeApp.ViewModels.Practice.Table;
using Color = Android.Graphics.Color;
using Resource = SyvaTro.DrivingRangeApp.Droid.Shared.Resource;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Practice.Table
{
    [Android.Runtime.Register("syvatro.drivingrangeapp.views.PracticeTableView")]
    public class PracticeTableView : RelativeLayout, IPracticeView
    {
        private LinearLayout _llClubs;
        private readonly PracticeViewModel _viewModel;
        private TableViewOrderedSection _contentData;
        /// <summary>
        /// Maps club titles to their labels; it is created with the first club cell and never
        /// cleared here.
        /// </summary>
        private Dictionary<string, TextView> _clubReferences;

        public PracticeViewTypes PracticeViewType => PracticeViewTypes.Table;
        public PracticeTableContentView Table { get; private set; }

        public CardView CvDeleteShot { get; private set; }
        public TextView TvDeleteShot { get; private set; }
        public ImageView IvDeleteShot { get; private set; }

        protected PracticeTableView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public PracticeTableView(Context context, IMvxAndroidBindingContext bindingContext, PracticeViewModel viewModel) : base(context)
        {
            _viewModel = viewModel;
            
            // InitializeUi must run first because InitializeTable dereferences Table, which is
            // found during inflation.
            InitializeUi(context, bindingContext);
            InitializeTable();
        }

        private void InitializeUi(Context context, IMvxAndroidBindingContext bindingContext)
        {
            // Inflated against this view for layout params but not attached; the AddView call at
            // the end attaches it.
            var view = LayoutInflater.From(context).Inflate(Resource.Layout.PracticeTableView, this, false);
            view.FindViewById<LinearLayout>(Resource.Id.llTableContainer).SetBackgroundResource(Resource.Color.white);
            view.FindViewById<LinearLayout>(Resource.Id.llTop).SetBackgroundColor(Colors.PracticeTableMenuBackground.ToAndroidColor());
            CvDeleteShot = view.FindViewById<CardView>(Resource.Id.cvDeleteShot);
            CvDeleteShot.SetCardBackgroundColor((int)Colors.PracticeTableMenuBackground.ToAndroidColor());
            TvDeleteShot = view.FindViewById<TextView>(Resource.Id.tvDeleteShot);
            IvDeleteShot = view.FindViewById<ImageView>(Resource.Id.ivDeleteShot);

            Table = view.FindViewById<PracticeTableContentView>(Resource.Id.ptcvTable);
            Table.BindingContext = bindingContext;
            _llClubs = view.FindViewById<LinearLayout>(Resource.Id.llClubs);
            AddView(view);
        }

        private void DisplayClubAsSelected(bool selected, TextView label)
        {
            if (selected)
            {
                label.SetTextColor(ContextCompat.GetColorStateList(Context, Resource.Color.SyvatroOrange));
            }
            else
            {
                label.SetTextColor(ContextCompat.GetColorStateList(Context, Resource.Color.black));
            }
        }

        private View CreateClubView(List<ClubItem> clubitems, Color color, string title, ViewGroup parent, bool isselected = false, bool isAll = false)
        {
            var context = Context;

            if (context == null)
            {
                // Without a context no cell can be inflated, and ReloadClubButtons skips the null
                // result.
                return null;
            }

            if (_clubReferences == null)
            {
                _clubReferences = new Dictionary<string, TextView>();
            }

            var view = LayoutInflater.From(context).Inflate(Resource.Layout.ActivityClubCell, parent, false);

            if (view != null)
            {
                var clubbgview = view.FindViewById(Resource.Id.flClubColor);
                var clublabel = view.FindViewById<AppCompatTextView>(Resource.Id.tvClubName);

                if (isAll)
                {
                    // The All entry hides the color swatch and centers its label.
                    clubbgview.Visibility = ViewStates.Gone;
                    clublabel.Gravity = GravityFlags.Center;
                }
                else
                {
                    var bg = clubbgview.Background as GradientDrawable;

                    if (bg != null)
                    {
                        bg.SetColor(color.ToArgb());
                    }
                }

                clublabel.Text = title;
                // The title stored as the tag is what the click handler later matches against club
                // names.
                view.Tag = title;

                DisplayClubAsSelected(isselected, clublabel);

                // Only the first label stored for a title is kept, so a later cell with the same
                // title, such as one from a reload, is not recorded.
                if (!_clubReferences.ContainsKey(title))
                {
                    _clubReferences.Add(title, clublabel);
                }

                view.Click += (o, e) =>
                {
                    // Matches by name, so when names repeat the first club in the list wins, and a
                    // tag with no match does nothing.
                    var clubitem = clubitems.FirstOrDefault(uc => uc.Name == ((View)o).Tag.ToString());

                    if (clubitem != null)
                    {
                        _viewModel.TableChangeClubCommand?.Execute(clubitem);
                    }
                };
            }

            return view;
        }

        public void InitializeTable()
        {
            // A fresh section is created here, and later UpdateContentData calls clear and refill
            // this same instance.
            _contentData = new TableViewOrderedSection();
            
            UpdateContentData();

            // The normalized flag is set before the header is built from the view model's
            // parameters.
            Table.IsNormalized = _viewModel.Normalized;
            Table.InitializeHeader(_viewModel.Parameters, _viewModel.CustomPropertyInfoService, false);
        }

        public void ReloadClubButtons(List<ClubItem> clubitems, ClubItem selectedClub)
        {
            if (_llClubs != null && clubitems != null)
            {
                // Old cells are removed first, so repeated reloads don't stack club buttons.
                _llClubs.RemoveAllViews();

                foreach (var clubitem in clubitems)
                {
                    // The color channels are passed as red, green, blue and alpha, and the
                    // selected cell is the one whose club compares equal to selectedClub with ==.
                    var clubView = CreateClubView(clubitems, new Color(clubitem.Color.R, clubitem.Color.G, clubitem.Color.B, clubitem.Color.A), clubitem.Name, _llClubs, clubitem == selectedClub, clubitem.IsAll);

                    if (clubView != null)
                    {
                        _llClubs.AddView(clubView);
                    }
                }
            }
        }

        public void UpdateContentData()
        {
            if (Table == null)
            {
                return;
            }

            _contentData.Clear();

            // Example: with ShowOnlyAveragesIfEmpty set and zero shots, only the average and
            // consistency rows appear; with UsedGroupedAverages set, those two rows come before
            // the shots.
            if (_viewModel.CurrentCollection.UsedGroupedAverages || (_viewModel.CurrentCollection.ShowOnlyAveragesIfEmpty && _viewModel.CurrentCollection.Count == 0))
            {
                _contentData.Add(_viewModel.CurrentCollection.AverageItem);
                _contentData.Add(_viewModel.CurrentCollection.ConsistencyItem);
            }

            UpdateContentItems(_viewModel.CurrentCollection);
        }

        private void UpdateContentItems(TableViewOrderedSection tableCollection)
        {
            foreach (var model in tableCollection)
            {
                // The Contains check keeps an item from appearing twice, for instance an average
                // row that is also part of the collection.
                if (!_contentData.Contains(model))
                {
                    _contentData.Add(model);
                }
            }

            // The same section instance is reassigned each time with its refreshed contents.
            Table.ContentItems = _contentData;
        }
    }
}
