/*
 * Shows a mixed list of hole header and hole score view models in a plain RecyclerView adapter,
 * with no MvvmCross binding involved. Each entry's runtime type picks its view type, and the
 * matching holder copies values onto a custom view in Bind. Both holder kinds report taps through
 * one callback, passing their adapter position, so the callee receives positions that count header
 * rows too. Score rows take their item id from the hole's Id and all other rows use their
 * position.
 */
using System;
using System.Collections.Generic;
using Java.Lang;
using Android.Runtime;
using Android.Views;
using SyvaTro.DrivingRangeApp.Droid.Views.CourseReport.Views;
using SyvaTro.DrivingRangeApp.ViewModels.CourseReport.Cells;
using View = Android.Views.View;
using AndroidX.RecyclerView.Widget;

namespace SyvaTro.DrivingRangeApp.Droid.Views.CourseReport
{
    public class ScoreCardAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Static, so every holder of every ScoreCardAdapter calls whichever callback was passed to
        /// the most recently constructed adapter.
        /// </summary>
        private static Action<int> _updateHoleIndexAction;
        /// <summary>
        /// Kept as passed in and not copied, so positions always index the caller's list.
        /// </summary>
        private readonly List<object> _combinedList;

        private const int HeaderView = 0;
        private const int ScoreView = 1;

        public ScoreCardAdapter(List<object> combinedList, Action<int> updateHoleIndexAction)
        {
            _combinedList = combinedList;
            _updateHoleIndexAction = updateHoleIndexAction;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            switch (viewType)
            {
                case HeaderView:
                    return new HeaderViewHolder(new HoleHeaderView(parent.Context));
                case ScoreView:
                    return new ItemViewHolder(new HoleScoreView(parent.Context));
                default:
                    throw new Java.Lang.IllegalArgumentException("Not Supported view type");
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // The holder type decides which cast is tried; if the entry at this position is of the
            // other type, the `as` yields null and Bind leaves the view unchanged.
            switch (holder)
            {
                case ItemViewHolder itemViewHolder:
                    itemViewHolder.Bind(_combinedList[position] as HoleScoreViewModel);
                    break;
                case HeaderViewHolder headerViewHolder:
                    headerViewHolder.Bind(_combinedList[position] as HoleHeaderViewModel);
                    break;
            }
        }

        private class ItemViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
        {
            private readonly HoleScoreView _scoreCellView;

            public ItemViewHolder(HoleScoreView itemView) : base(itemView)
            {
                _scoreCellView = itemView;
                _scoreCellView.SetOnClickListener(this);
            }

            public void Bind(HoleScoreViewModel holeScoreViewModel)
            {
                if (holeScoreViewModel != null)
                {
                    // Scores are shown as text, so the numeric values are converted with ToString
                    // here and again for the Stableford points.
                    _scoreCellView.Score = holeScoreViewModel.GrossScore.ToString();
                    _scoreCellView.ScoreCardCellParams = holeScoreViewModel.ScoreCardCellParams;
                    _scoreCellView.StableFortPoints = holeScoreViewModel.StablefortPoints.ToString();
                    _scoreCellView.MulligansCount = holeScoreViewModel.MulligansCount;
                    _scoreCellView.ExtraShotsCount = holeScoreViewModel.ExtraShotsCount;
                    _scoreCellView.IsScoreBackgroundImageDark = holeScoreViewModel.IsScoreBackgroundImageDark;
                    _scoreCellView.IsSelected = holeScoreViewModel.IsSelected;
                    _scoreCellView.ScoreBackgroundImageName = holeScoreViewModel.CellBackgroundImage;
                }
            }

            public void OnClick(View v)
            {
                // AdapterPosition is the holder's current position in the whole combined list,
                // headers included, so it matches _combinedList indices.
                _updateHoleIndexAction?.Invoke(AdapterPosition);
            }

            /// <summary>
            /// Clearing the listener on dispose stops the view from keeping a reference to this
            /// holder.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    _scoreCellView.SetOnClickListener(null);
                }
                base.Dispose(disposing);
            }
        }

        private class HeaderViewHolder : RecyclerView.ViewHolder, View.IOnClickListener
        {
            private readonly HoleHeaderView _holeHeaderView;

            public HeaderViewHolder(HoleHeaderView itemView) : base(itemView)
            {
                _holeHeaderView = itemView;
                _holeHeaderView.SetOnClickListener(this);
            }

            public void Bind(HoleHeaderViewModel headerViewModel)
            {
                if (headerViewModel != null)
                {
                    _holeHeaderView.Title = headerViewModel.Title;
                    _holeHeaderView.Subtitle = headerViewModel.SubTitle;
                    _holeHeaderView.ScoreCardCellParams = headerViewModel.ScoreCardCellParams;
                    _holeHeaderView.IsSelected = headerViewModel.IsSelected;
                }
            }

            public void OnClick(View v)
            {
                // Header taps report their position through the same shared callback as score
                // cells.
                _updateHoleIndexAction?.Invoke(AdapterPosition);
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    _holeHeaderView.SetOnClickListener(null);
                }
                base.Dispose(disposing);
            }
        }

        public override long GetItemId(int position)
        {
            if (_combinedList[position] is HoleScoreViewModel hole)
            {
                // Reads the eight bytes at offsets 8 to 15 of the hole id's byte array as a long;
                // header rows fall back to their position.
                return BitConverter.ToInt64(hole.Id.ToByteArray(), 8);
            }

            return position;
        }

        public override int ItemCount => _combinedList.Count;

        public override int GetItemViewType(int position)
        {
            // Any entry that is not a HoleHeaderViewModel is treated as a score row, including
            // entries of other types.
            return _combinedList[position] is HoleHeaderViewModel ? HeaderView : ScoreView;
        }
    }
}
