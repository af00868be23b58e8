/*
 * Row model shared by the header and data adapters. TableRowType marks header title and unit rows,
 * and Id links a data row to its section item for deletion.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using SyvaTro.DrivingRangeApp.Droid.Shared.Classes.UI;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Practice.Table
{
    public class TableRowItem : Java.Lang.Object
    {
        public Guid Id { get; set; }

        public TableRowType TableRowType { get; set; }

        public List<string> Values { get; set; }

        public List<string> ValueStrings { get; set; }

        public bool IsAverage { get; set; }

        public bool IsConsistency { get; set; }

        public bool ShowDeleteButton { get; set; }
    }
}
