/*
 * Loads leaderboard entries into an observable collection with game, location and interval
 * filters, the current player's entry and loading and load-more flags, and implements
 * IMvxNotifyPropertyChanged so views can bind to it.
 */
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.ViewModels;
using SyvaTro.DrivingRangeApp.ViewModels.Games;

namespace SyvaTro.DrivingRangeApp.Services.Interfaces
{
    public interface ILeaderboardService : IMvxNotifyPropertyChanged
    {
        bool IsLoading { get; }
        bool CanLoadMore { get; }
        GamesLeaderboardsItemViewModel CurrentPlayer { get; }
        GamesLeaderboardFilterViewModel GameFilterViewModel { get; }
        GamesLeaderboardFilterViewModel LocationFilterViewModel { get; }
        GamesLeaderboardFilterViewModel IntervalFilterViewModel { get; }
        MvxObservableCollection<GamesLeaderboardsItemViewModel> Leaderboard { get; }
        Task LoadLeaderboardAsync(bool updateFilters = false, bool loadMore = false, CancellationToken cancellationToken = default);
    }
}
