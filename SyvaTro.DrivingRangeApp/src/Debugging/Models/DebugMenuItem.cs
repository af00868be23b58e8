using System;
using System.Collections.Generic;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace SyvaTro.DrivingRangeApp.Debugging.Models
{
    /// <summary>
    /// One debug menu button. A tap runs Action, or shows the options screen when there is no
    /// action; a long press shows the options, or runs LongPressAction when there are none.
    /// </summary>
    public class DebugMenuItem : MvxNotifyPropertyChanged
    {
        private string _title;

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public string Tag { get; set; }

        public bool IsDropdown { get; set; }

        public Action<object> Action { get; set; }

        public Action<object> LongPressAction { get; set; }

        public Action<IDictionary<string, string>> ShowOptions { get; set; }

        public IMvxCommand ActionCommand => Action == null ? null : new MvxCommand<object>(Action);

        public IMvxCommand LongPressActionCommand => LongPressAction == null ? null : new MvxCommand<object>(LongPressAction);
    }
}
