/*
 * Backs the bag settings screen, exposing upper-cased and plain labels plus two flags that choose
 * carry or total distance for wedges and irons and for woods, hybrids and driver. Both flags are
 * read from and written to the settings service on each access, so this view model keeps no copy
 * of its own.
 */
using System.Threading.Tasks;
using MvvmCross.Navigation;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;

namespace SyvaTro.DrivingRangeApp.ViewModels.Practice.FindMyDistance
{
    public class DistanceTypeViewModel : BaseActivityFlowViewModel
    {
        private readonly ISettingsService _settingsService;

        public string Title => Strings.BagSettings_Title.ToUpper();
        public string Subtitle => Strings.BagSettings_Description;
        public string WedgesAndIronsText => Strings.BagSettings_WedgesIrons.ToUpper();
        public string WoodsHybridDriverText => Strings.BagSettings_WoodsHybridDriver.ToUpper();
        public string CarryText => Strings.BagSettings_Carry;
        public string TotalText => Strings.BagSettings_Total;
        /// <summary>
        /// Each read goes to the settings service, so the value reflects any change made elsewhere.
        /// The setters below raise no property-changed notification, so a bound view must read
        /// these again itself.
        /// </summary>
        public bool WedgesAndIronsUseTotal => _settingsService.WedgesAndIronsUseTotal;
        public bool WoodsHybridDriverUseTotal => _settingsService.WoodsHybridDriverUseTotal;

        public DistanceTypeViewModel(
            IQuavitoEventService eventService,
            IMvxNavigationService navigationService,
            INavigationFlowService navigationFlowService,
            ISettingsService settingsService) : base(
            eventService: eventService,
            navigationService: navigationService,
            navigationFlowService: navigationFlowService)
        {
            _settingsService = settingsService;
        }

        /// <summary>
        /// Closes only this view model through the navigation service, in place of the base class
        /// close.
        /// </summary>
        protected override Task DoCloseCommand()
        {
            return NavigationService.Close(this);
        }

        /// <summary>
        /// Writes straight through to the settings service. The getter above returns the new value
        /// on its next read.
        /// </summary>
        public void SetWedgesAndIronsUseTotal(bool useTotal)
        {
            _settingsService.WedgesAndIronsUseTotal = useTotal;
        }

        public void SetWoodsHybridDriverUseTotal(bool useTotal)
        {
            _settingsService.WoodsHybridDriverUseTotal = useTotal;
        }
    }
}
