namespace SyvaTro.DrivingRangeApp.ViewModels.Player.ProfileStats;

/// <summary>
/// A profile statistics card; covariant so every card can be listed as one of INotifyPropertyChanged models.
/// </summary>
public interface IStatsViewModel<out T>
{
    T Model { get; }
}
