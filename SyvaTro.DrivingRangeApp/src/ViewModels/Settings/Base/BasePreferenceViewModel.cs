/*
 * Base for settings screens that list selectable items. A subclass fills SettingsModels in
 * InitializeSettingsModels, chooses single or multiple selection through SelectionType, and
 * receives the current selection in DoOnSelectionChangedFinished. The view sends each tapped item
 * to SelectionChangedCommand, which updates the IsSelected flags in the shared collection
 * according to SelectionType before calling back with the selected items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using SyvaTro.AppCore.Services.Interfaces;
using static SyvaTro.DrivingRangeApp.Models.Settings.SettingsModels;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;

namespace SyvaTro.DrivingRangeApp.ViewModels.Settings.Base
{
    public abstract class BasePreferenceViewModel<TParameter> : BaseViewModel<TParameter>
        where TParameter : class
    {
        protected BasePreferenceViewModel(IQuavitoEventService eventService, IMvxNavigationService navigationService)
            : base(eventService, navigationService)
        {
            SelectionChangedCommand = new MvxAsyncCommand<SettingsSelectableItemModel>(DoHandleSelectionChanged);
        }

        public MvxObservableCollection<SettingsSelectableItemModel> SettingsModels { get; } = new MvxObservableCollection<SettingsSelectableItemModel>();
        public IMvxCommand<SettingsSelectableItemModel> SelectionChangedCommand { get; set; }
        protected abstract SelectionType SelectionType { get; }

        /// <summary>
        /// Returns a new list of the selected items in collection order, so callers get a snapshot.
        /// </summary>
        private IList<SettingsSelectableItemModel> SelectedModels()
        {
            return SettingsModels.Where(m => m.IsSelected).ToList();
        }

        public override async Task Initialize()
        {
            // The items are built before base initialization runs.
            InitializeSettingsModels();
            await base.Initialize();
        }

        protected abstract void InitializeSettingsModels();

        private async Task DoHandleSelectionChanged(SettingsSelectableItemModel itemModel)
        {
            switch (SelectionType)
            {
                case SelectionType.SingleSelection:
                    await HandleSingleSelection(itemModel);
                    break;
                case SelectionType.MultiSelection:
                    await HandleMultiSelection(itemModel);
                    break;
                default:
                    // Any SelectionType value other than the two handled ones throws.
                    throw new ArgumentOutOfRangeException($"There is no selection type of {SelectionType}");
            }
        }

        private async Task HandleMultiSelection(SettingsSelectableItemModel itemModel)
        {
            // Toggling can leave nothing selected; the callback still runs, with an empty list.
            itemModel.IsSelected = !itemModel.IsSelected;
            await DoOnSelectionChangedFinished(SelectedModels());
        }

        private async Task HandleSingleSelection(SettingsSelectableItemModel itemModel)
        {
            var selectedModel = SettingsModels.FirstOrDefault(s => s.IsSelected);
            if (selectedModel != null)
            {
                // Tapping the item that is already selected returns early: it stays selected and
                // no callback runs. Otherwise, with A selected and B tapped, A is cleared, B is
                // set, and the callback receives [B].
                if (selectedModel.Equals(itemModel))
                {
                    return;
                }
                selectedModel.IsSelected = false;
            }

            itemModel.IsSelected = true;
            await DoOnSelectionChangedFinished(SelectedModels());
        }

        protected abstract Task DoOnSelectionChangedFinished(IList<SettingsSelectableItemModel> selectedModels);
    }
}
