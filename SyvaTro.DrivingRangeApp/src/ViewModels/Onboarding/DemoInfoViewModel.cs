/*
 * Shows the demo introduction texts and starts the demo from its button. The start command shows a
 * progress HUD and selects the dynamic demo range while a 500 ms delay runs alongside. It then
 * dismisses the HUD and closes the screen.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;

namespace SyvaTro.DrivingRangeApp.ViewModels.Onboarding;

public class DemoInfoViewModel : BaseActivityFlowViewModel
{
    private readonly IDemoService _demoService;
    private readonly IProgressHudService _progressHudService;

    public MvxAsyncCommand StartDemoCommand { get; }

    public string TitleTestIdentifier = "DemoInfo_TitleId";
    
    public DemoInfoViewModel(IQuavitoEventService eventService,
        IMvxNavigationService navigationService,
        INavigationFlowService navigationFlowService,
        IDemoService demoService,
        IProgressHudService progressHudService) : base(eventService, navigationService,
        navigationFlowService)
    {
        _demoService = demoService;
        _progressHudService = progressHudService;
        StartDemoCommand = new MvxAsyncCommand(DoStartDemoCommand);
    }
   
    public string Title => Strings.DemoInfoViewTitle;
    public string Description => Strings.DemoInfoViewInformationText;
    
    public string HitShotTitle => Strings.DemoInfoViewHitShotTitle;
    public string HitShotDescription => Strings.DemoInfoViewHitShotInformationText;
    
    public string QuitDemoTitle => Strings.DemoInfoViewQuitDemoTitle;
    public string QuitDemoDescription => Strings.DemoInfoViewQuitDemoInformationText;
    
    public string StartDemo => Strings.DemoInfoViewStartDemoButtonText;
    public string StartDemoTestIdentifier { get; } = "DemoInfo_StartDemoButtonId";
    
    /// <summary>
    /// Hides the demo buttons on this screen.
    /// </summary>
    public override bool ShowDemoButtons => false;

    private async Task DoStartDemoCommand()
    {
        try
        {
            _progressHudService?.Show();

            // Waiting for both keeps the HUD up for at least 500 ms, even when the selection
            // finishes sooner.
            var tasks = new List<Task>
            {
                _demoService.SelectDemoRange(DemoRangeType.Dynamic),
                Task.Delay(500)
            };

            await Task.WhenAll(tasks);
        }
        finally
        {
            // Runs on success and on failure, so the HUD is dismissed and the screen closed either
            // way. An exception from the selection still propagates after the close.
            _progressHudService?.Dismiss();
            await CloseCommand.ExecuteAsync();
        }
    }
}
