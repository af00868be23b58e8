/*
 * Holds the card data for the home screen, nested in HomeCard. A row has a name and either groups
 * of items or items held directly, and each group holds its own items. Items raise change
 * notifications through SetProperty on their backing fields, so bound views update when the text,
 * images or disabled flag change. The size, style, alignment and type settings raise no
 * notification. ChampionshipModel adds an expiration date and two texts built from that date.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using MvvmCross.ViewModels;
using SyvaTro.DrivingRangeApp.Extensions;
using static SyvaTro.DrivingRangeApp.ViewModels.Home.HomeViewModel;

namespace SyvaTro.DrivingRangeApp.ViewModels.Home
{
    public class HomeCard
    {
        public class RowViewModel

        {
            public string RowName { get; set; }
            public List<GroupViewModel> Groups { get; set; }
            public List<ItemViewModel> Items { get; set; }
        }

        public class GroupViewModel

        {
            public string GroupName { get; set; }
            public List<ItemViewModel> GroupItems { get; set; }
        }

        public class ItemViewModel : MvxNotifyPropertyChanged
        {
            private bool _disabled;
            private string _header;
            private string _topTitle;
            private string _bottomTitle;
            private string _backgroundImagePath;
            private string _fallbackBackgroundImagePath;
            private string _testIdentifier;

            /// <summary>
            /// These four types come in through the static import of HomeViewModel.
            /// </summary>
            public TitleAlignment Alignment { get; set; }
            public TitleStyle Style { get; set; }
            public ItemSize Size { get; set; }
            public ItemType ItemType { get; set; }

            public bool Disabled
            {
                get => _disabled;
                set => SetProperty(ref _disabled, value);
            }

            public string Header
            {
                get => _header;
                set => SetProperty(ref _header, value);
            }

            public string TopTitle
            {
                get => _topTitle;
                set => SetProperty(ref _topTitle, value);
            }

            public string BottomTitle
            {
                get => _bottomTitle;
                set => SetProperty(ref _bottomTitle, value);
            }

            public string BackgroundImagePath
            {
                get => _backgroundImagePath;
                set => SetProperty(ref _backgroundImagePath, value);
            }

            public string FallbackBackgroundImagePath
            {
                get => _fallbackBackgroundImagePath;
                set => SetProperty(ref _fallbackBackgroundImagePath, value);
            }

            public string TestIdentifier
            {
                get => _testIdentifier;
                set => SetProperty(ref _testIdentifier, value);
            }


            /// <summary>
            /// Replacing the command or its parameter after binding raises no notification.
            /// </summary>
            public ICommand ClickCommand { get; set; }
            public object CommandParameter { get; set; }
        }

        public class ChampionshipModel : ItemViewModel
        {
            private DateTime _expirationDate;

            public DateTime ExpirationDate
            {
                get => _expirationDate;
                set
                {
                    SetProperty(ref _expirationDate, value);
                    // ExpirationMessage is derived from the date, so its change is raised here on
                    // every set, even when the date is unchanged; a Header change does not refresh
                    // it.
                    RaisePropertyChanged(() => ExpirationMessage);
                }
            }

            public string ExpirationMessage
            {
                // Header, a space, then the full month name and the day without a leading zero,
                // all upper-cased with the current culture's rules.
                get => $"{Header} {ExpirationDate:MMMM d}".ToUpper();
            }

            /// <summary>
            /// Uses the same date format as ExpirationMessage, but after BottomTitle and not
            /// upper-cased; it is computed on each read and raises no change notification.
            /// </summary>
            public string DescriptionText => $"{BottomTitle} {ExpirationDate:MMMM d}";

        }
    }
}
