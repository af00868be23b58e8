/*
 * Wraps one stats model stream for a chart. Each value from the observable is moved to the main
 * thread and stored in Model, raising a change. A language-will-change event tells the current
 * model to refresh its localized text. Both subscriptions start in the constructor and end in
 * Dispose.
 */
using System;
using System.ComponentModel;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using MvvmCross.ViewModels;
using ReactiveUI;
using SyvaTro.AppCore.Models.EventService;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Models;
using SyvaTro.DrivingRangeApp.Models.Events.Language;

namespace SyvaTro.DrivingRangeApp.ViewModels.Player.ProfileStats;

public sealed class StatsViewModel<T> : MvxNotifyPropertyChanged, IDisposable, IStatsViewModel<T>
    where T : ILanguageChanged, IEmptyAware, INotifyPropertyChanged
{
    private T _model;
    private readonly IDisposable _modelSubscription;
    private readonly TacSubscriptionToken _languageSubscription;

    public StatsViewModel(
        IQuavitoEventService eventService,
        IObservable<T> dataModel)
    {
        _modelSubscription = dataModel
                             .ObserveOn(RxApp.MainThreadScheduler)
                             .Subscribe(ReloadChartValues);

        _languageSubscription = eventService
            .GetEvent<LanguageWillChangeEvent>()
            .Subscribe(OnLanguageWillChangeEvent, ThreadOption.UIThread);
    }

    private void ReloadChartValues(T newValue)
    {
        Model = newValue;
    }

    private void OnLanguageWillChangeEvent()
    {
        // Skipped while no model has arrived yet.
        Model?.NotifyChangedLanguage();
    }

    public T Model
    {
        get => _model;
        private set => SetProperty(ref _model, value);
    }

    public void Dispose()
    {
        _modelSubscription.Dispose();
        _languageSubscription.Dispose();
    }
}
