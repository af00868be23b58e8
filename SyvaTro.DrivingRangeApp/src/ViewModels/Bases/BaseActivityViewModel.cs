/*
 * Minimal bindable base for one activity that keeps the colour, the grouped stroke collection and
 * the parameters given at construction. It also holds the currently selected section and a
 * gestures flag, which the result screen toggles through its SelectedIndex.
 */
using System.Collections.Generic;
using System.Drawing;
using MvvmCross.ViewModels;
using SyvaTro.DrivingRangeApp.Models;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Practice.Table;

namespace SyvaTro.DrivingRangeApp.ViewModels.Bases
{
    public abstract class BaseActivityViewModel : MvxNotifyPropertyChanged
    {
        /// <summary>
        /// Stays null until a derived class assigns a section.
        /// </summary>
        private TableViewOrderedSection _selectedShotGroupCollection;
        private bool _gesturesEnabled;

        protected PracticeTableViewCollection StrokesGrouped { get; }
        public Color Color { get; }
        public TableViewOrderedSection SelectedShotGroupCollection
        {
            get => _selectedShotGroupCollection;
            set => SetProperty(ref _selectedShotGroupCollection, value);
        }

        public bool GesturesEnabled
        {
            get => _gesturesEnabled;
            set
            {
                // Unlike the SetProperty-based properties, this raises a change on every set, even
                // when the value is the same.
                _gesturesEnabled = value;
                RaisePropertyChanged(nameof(GesturesEnabled));
            }
        }

        public IReadOnlyList<TMParameter> Parameters { get; protected set; }
        /// <summary>
        /// Not assigned by this constructor; only a derived class can set it.
        /// </summary>
        public IPropertyInfoService PracticeTablePropertyInfoService { get; protected set; }

        protected BaseActivityViewModel(
            Color color,
            PracticeTableViewCollection strokesGrouped,
            IReadOnlyList<TMParameter> parameters)
        {
            StrokesGrouped = strokesGrouped;
            Color = color;
            Parameters = parameters;
        }
    }
}
