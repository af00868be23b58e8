using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reactive.Subjects;
using SyvaTro.Api.Range.Gql.Models;
using SyvaTro.DrivingRangeApp.ViewModels.Player.ProfileStats;

namespace SyvaTro.DrivingRangeApp.Interfaces
{
    /// <summary>
    /// The profile statistics: the stats tiles, whether virtual golf was played, and friends.
    /// </summary>
    public interface IStatsRepo
    {
        ISubject<bool> HasPlayedVG { get; }

        IEnumerable<IStatsViewModel<INotifyPropertyChanged>> ItemViewModels { get; }

        IObservable<ProfileFriends> FriendsObservable();

        void RefreshData();

        void ClearData();
    }
}
