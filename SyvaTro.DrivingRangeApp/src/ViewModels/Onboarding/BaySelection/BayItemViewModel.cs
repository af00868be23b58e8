/*
 * Wraps one Bay as a selectable list item for bay selection, exposing its name, a selection flag
 * that notifies bound views, and a test identifier.
 */
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.DrivingRangeApp.Extensions;
using MvvmCross.ViewModels;

namespace SyvaTro.DrivingRangeApp.ViewModels.Onboarding.BaySelection
{
    public class BayItemViewModel : MvxNotifyPropertyChanged
    {
        public BayItemViewModel(Bay model)
        {
            Bay = model;
        }

        public Bay Bay { get; }


        private bool _selected;
        public bool Selected
        {
            get => _selected;
            set => SetProperty(ref _selected, value);
        }

        public string Name => Bay.Name;

        /// <summary>
        /// Builds the identifier from a fixed prefix plus the name passed through SafeTrim, with
        /// every space removed; a bay named "Bay 12" gives "BaySelection_BayItemId_Bay12".
        /// </summary>
        public string TestIdentifier
        {
            get
            {
                var identifier = "BaySelection_BayItemId_" + Name.SafeTrim();

                if (string.IsNullOrEmpty(identifier))
                    return string.Empty;

                if (identifier.Contains(" "))
                    identifier = identifier.Replace(" ", string.Empty);

                return identifier;
            }
        }
    }
}
