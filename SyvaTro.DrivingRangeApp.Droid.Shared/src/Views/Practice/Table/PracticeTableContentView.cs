/*
 * A composite view that inflates a header list and a content list. InitializeHeader builds two
 * header rows, column titles and units, from the parameters. The ContentItems setter copies the
 * section's rows into TableRowItem objects and installs a new PracticeTableDataAdapter. A delete
 * tap on a row travels from that adapter to DeleteRow, which finds the section item with the same
 * Id and runs its DeleteShotCommand. BindingContext must be set before InitializeHeader or
 * ContentItems, because both pass it to the adapters they create. OnDestroy removes the delete
 * handler.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.ViewModels;
using SyvaTro.DrivingRangeApp.Droid.Shared.Classes.UI;
using SyvaTro.DrivingRangeApp.Models;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Practice.Table;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Practice.Table
{
    /// <summary>
    /// Registers a fixed Java class name, so layouts can refer to the view by that name.
    /// </summary>
    [Android.Runtime.Register("syvatro.drivingrangeapp.droid.shared.views.PracticeTableContentView")]
    public class PracticeTableContentView : LinearLayout
    {
        private PracticeTableHeaderView _athvTableHeader;
        private PracticeTableListView _atlvTableContent;
        /// <summary>
        /// The source section is kept so DeleteRow can map a tapped row back to its item by Id.
        /// </summary>
        private TableViewOrderedSection _contentItems;
        private PracticeTableHeaderAdapter _practiceTableHeaderAdapter;
        /// <summary>
        /// Stored so the header adapter created later in InitializeHeader starts with the current
        /// value.
        /// </summary>
        private bool _isNormalized;

        public IMvxAndroidBindingContext BindingContext { get; set; }

        public TableViewOrderedSection ContentItems
        {
            get => _contentItems;
            set
            {
                // A null assignment is ignored, and the previous rows and adapter stay in place.
                if (value == null)
                {
                    return;
                }

                _contentItems = value;
                // The flag starts true and is AND-ed with each row's ShowDeleteButton, so the
                // column appears only if every row allows deletion. Rows with true, true, false
                // give false. An empty section leaves it true.
                var showDeleteColumn = true;
                var items = new MvxObservableCollection<TableRowItem>();
                var itemCount = _contentItems.Count;
                for (var i = 0; i < itemCount; i++)
                {
                    var item = new TableRowItem
                    {
                        Id = _contentItems[i].Id,
                        Values = new List<string>(),
                        ValueStrings = new List<string>(),
                        IsAverage = _contentItems[i].IsAverage,
                        IsConsistency = _contentItems[i].IsConsistency,
                        ShowDeleteButton = _contentItems[i].ShowDeleteButton
                    };

                    showDeleteColumn &= _contentItems[i].ShowDeleteButton;

                    // Each value is copied into both lists; the data adapter displays Values.
                    foreach (var valueString in _contentItems[i].ValueStrings)
                    {
                        item.Values.Add(valueString.Value);
                        item.ValueStrings.Add(valueString.Value);
                    }

                    items.Add(item);
                }

                _atlvTableContent.ItemTemplateId = Resource.Layout.activity_table_item_with_deletebutton;

                _atlvTableContent.ItemsSource = items;
                // A new adapter is built on every assignment. It receives BindingContext, whose
                // LayoutInflaterHolder its OnCreateViewHolder reads when it creates row views.
                _atlvTableContent.Adapter = new PracticeTableDataAdapter(BindingContext, showDeleteColumn) { HasStableIds = true };

                var adapter = _atlvTableContent.Adapter as PracticeTableDataAdapter;
                if (adapter != null)
                {
                    // unsubscribe old handler before assign new one
                    adapter.OnDeleteClicked -= TableContent_OnDeleteClicked;
                    adapter.OnDeleteClicked += TableContent_OnDeleteClicked;
                }
            }
        }

        private void DeleteShotCallback_OnSwiped(object sender, EventArgs e)
        {
            DeleteRow(sender);
        }

        public bool IsNormalized
        {
            get => _isNormalized;
            set
            {
                _isNormalized = value;

                // Before InitializeHeader has created the header adapter, the value is only stored
                // and applied when that adapter is created.
                if (_practiceTableHeaderAdapter != null)
                {
                    _practiceTableHeaderAdapter.SetIsNormalized(_isNormalized);
                    // NotifyDataSetChanged makes the header list rebind every header row with the
                    // new setting.
                    _practiceTableHeaderAdapter.NotifyDataSetChanged();
                }
            }
        }

        /// <summary>
        /// This constructor, used when wrapping an existing Java object, does not call Initialize,
        /// so both list fields stay null.
        /// </summary>
        protected PracticeTableContentView(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {

        }

        public PracticeTableContentView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public PracticeTableContentView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize();
        }

        public PracticeTableContentView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Initialize();
        }

        public PracticeTableContentView(Context context) : base(context)
        {
            Initialize();
        }

        public void Initialize()
        {
            // The layout is inflated without a parent and then added as a child, which places both
            // lists inside this LinearLayout.
            var view = ((LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.PracticeTableContentView, null);
            _athvTableHeader = view.FindViewById<PracticeTableHeaderView>(Resource.Id.athvTableHeader);
            _atlvTableContent = view.FindViewById<PracticeTableListView>(Resource.Id.atlvTableContent);

            AddView(view);
        }

        private void TableContent_OnDeleteClicked(object sender, EventArgs e)
        {
            DeleteRow(sender);
        }

        /// <summary>
        /// The sender is the TableRowItem passed by the row's view holder. Any other sender, a
        /// missing section or an Id with no match leaves everything unchanged, and the command runs
        /// only if CanExecute allows it.
        /// </summary>
        private void DeleteRow(object row)
        {
            if (ContentItems != null)
            {
                var tableRow = row as TableRowItem;
                if (tableRow != null)
                {
                    // If several items share an Id, the first one is deleted.
                    var shot = ContentItems.FirstOrDefault(s => s.Id == tableRow.Id);
                    if (shot != null && shot.DeleteShotCommand.CanExecute(shot))
                    {
                        shot.DeleteShotCommand.Execute(shot);
                    }
                }
            }
        }

        /// <summary>
        /// Builds two header rows whose entries line up by index, so column i's title and unit come
        /// from the same parameter. Nothing happens if the header view was not found.
        /// </summary>
        public void InitializeHeader(IReadOnlyList<TMParameter> tMParameters, IPropertyInfoService propertyInfoService, bool isPracticeReport = false)
        {
            if (_athvTableHeader != null)
            {
                var headerItems = new MvxObservableCollection<TableRowItem>();
                var columnTitles = new List<string>();
                var columnUnit = new List<string>();

                foreach (var tMParameter in tMParameters)
                {
                    var measures = propertyInfoService.GetMeasurementPropertyFormatInfo(tMParameter.FormatInfo);
                    // The title is lowercased first because ToTitleCase leaves all-uppercase words
                    // unchanged; "CARRY DISTANCE" becomes "Carry Distance".
                    columnTitles.Add(CultureInfo.CurrentCulture.TextInfo.ToTitleCase(measures.TranslatedTitle(CultureInfo.CurrentUICulture).ToLower()));
                    columnUnit.Add(measures.ShortUnit);
                }

                headerItems.Add(new TableRowItem { TableRowType = TableRowType.ColumnTitles, Values = columnTitles });
                headerItems.Add(new TableRowItem { TableRowType = TableRowType.ColumnUnits, Values = columnUnit });

                // The header adapter gets the current IsNormalized value, and the IsNormalized
                // setter updates it later.
                _practiceTableHeaderAdapter = new PracticeTableHeaderAdapter(BindingContext, IsNormalized, isPracticeReport) { HasStableIds = true };
                _athvTableHeader.ItemTemplateId = Resource.Layout.activity_table_item_headertop_with_deletecolumn;
                _athvTableHeader.ItemsSource = headerItems;
                _athvTableHeader.Adapter = _practiceTableHeaderAdapter;
            }
        }

        /// <summary>
        /// Each call adds another divider decoration to the content list.
        /// </summary>
        public void SetContentItemDivider()
        {
            _atlvTableContent.AddItemDecoration(new DividerItemDecoration(Context, DividerItemDecoration.Vertical));
            _atlvTableContent.HasFixedSize = true;
            _atlvTableContent.NestedScrollingEnabled = false;
            _athvTableHeader.NestedScrollingEnabled = false;
        }

        /// <summary>
        /// The flag computed in ContentItems goes into the data adapter; this method only forwards
        /// the caller's flag to both lists.
        /// </summary>
        public void ShowDeleteColumn(bool showDeleteColumn)
        {
            _athvTableHeader?.ShowDeleteColumn(showDeleteColumn);
            _atlvTableContent?.ShowDeleteColumn(showDeleteColumn);
        }

        public void OnDestroy()
        {
            // If ContentItems has never been assigned, the adapter is not a
            // PracticeTableDataAdapter and the method returns before calling the list's OnDestroy.
            var adapter = _atlvTableContent?.Adapter as PracticeTableDataAdapter;

            if (adapter == null)
            {
                return;
            }

            adapter.OnDeleteClicked -= TableContent_OnDeleteClicked;
            _atlvTableContent.OnDestroy();
        }
    }
}
