/*
 * Builds and publishes the debug menu shown to the app, and runs the actions behind its items.
 * ReloadDebugMenuItems builds a fresh list from the debug flag, the two kiosk use-case results and
 * the current site and bay data, then swaps it in and publishes DebugMenuItemsChangedEvent so
 * listeners can re-read DebugMenuItems. It rebuilds at construction, when debug mode is enabled
 * and on every site connection, while bay changes only retitle the existing bay item. Shot
 * simulation items turn a random choice or a stored preset into a SimulateShotRequest and send it
 * through the simulate-shot service.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Simulator;
using SyvaTro.AppCore.Models.EventService;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Debugging.Models;
using SyvaTro.DrivingRangeApp.Debugging.Models.Events;
using SyvaTro.DrivingRangeApp.Debugging.ViewModels;
using SyvaTro.DrivingRangeApp.Debugging.ViewModels.SimulateShot;
using SyvaTro.DrivingRangeApp.Helpers;
using SyvaTro.DrivingRangeApp.Models.Events.Bays;
using SyvaTro.DrivingRangeApp.Models.Events.Debug;
using SyvaTro.DrivingRangeApp.Models.Events.Site;
using SyvaTro.DrivingRangeApp.Models.Events.Strokes;
using SyvaTro.DrivingRangeApp.Models.Games;
using SyvaTro.DrivingRangeApp.Models.Games.Templates;
using SyvaTro.DrivingRangeApp.Repositories.Interfaces;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.UseCases;
using SyvaTro.DrivingRangeApp.ViewModels.Onboarding;
using SimulateShotRequest = SyvaTro.Api.Range.Abstractions.Models.Simulator.SimulateShotRequest;

namespace SyvaTro.DrivingRangeApp.Debugging.Services;

public class DebugService : IDebugService
{
    private readonly ILogger<DebugService> _logger;
    private readonly ISimulateShotService _simulateShotService;
    private readonly IDebugSettingsService _debugSettingsService;
    private readonly IProfileService _profileService;
    private readonly ISiteService _siteService;
    private readonly IQuavitoEventService _eventService;
    private readonly IMvxNavigationService _navigationService;
    private readonly ISessionService _sessionService;
    private readonly IPlatformHelperService _platformHelperService;
    private readonly IDemoService _demoService;
    private readonly IUserInteraction _userInteraction;
    private readonly IVirtualGolfService _virtualGolfService;
    private readonly ISettingsService _settingsService;
    private readonly ILoginService _loginService;
    private readonly IBagRepository _bagRepository;
    private readonly INavigationFlowService _navigationFlowService;

    /// <summary>
    /// Holds the current menu. It is replaced by a new list on each rebuild rather than changed in
    /// place, so a caller holding the previous list keeps a consistent snapshot.
    /// </summary>
    private List<DebugMenuItem> _debugMenuItems;

    /// <summary>
    /// Both flags are evaluated once in the constructor and decide which branch of items
    /// ReloadDebugMenuItems adds.
    /// </summary>
    private readonly bool _isAndroidKiosk;
    private readonly bool _isKioskUseCase;

    public DebugService(
        ILogger<DebugService> logger,
        ISimulateShotService simulateShotService,
        IDebugSettingsService debugSettingsService,
        IProfileService profileService,
        ISettingsService settingsService,
        ISiteService siteService,
        ILoginService loginService,
        IQuavitoEventService eventService,
        IMvxNavigationService navigationService,
        ISessionService sessionService,
        IPlatformHelperService platformHelperService,
        IDemoService demoService,
        IUserInteraction userInteraction,
        IVirtualGolfService virtualGolfService,
        IBagRepository bagRepository,
        INavigationFlowService navigationFlowService,
        IsKioskAndroidUseCase isAndroidKioskUseCase,
        IsKioskUseCase isKioskUseCase)
    {
        _logger = logger;
        _simulateShotService = simulateShotService;
        _debugSettingsService = debugSettingsService;
        _profileService = profileService;
        _siteService = siteService;
        _eventService = eventService;
        _navigationService = navigationService;
        _sessionService = sessionService;
        _platformHelperService = platformHelperService;
        _demoService = demoService;
        _userInteraction = userInteraction;
        _virtualGolfService = virtualGolfService;
        _settingsService = settingsService;
        _loginService = loginService;
        _bagRepository = bagRepository;
        _navigationFlowService = navigationFlowService;

        _debugMenuItems = new List<DebugMenuItem>();

        // Site connection triggers a full menu rebuild, while a bay change only retitles the
        // existing bay item.
        _eventService.GetEvent<SiteConnectedEvent>().Subscribe(OnSiteConnected, ThreadOption.BackgroundThread, true);
        _eventService.GetEvent<BayChangedEvent>().Subscribe(OnBayChanged, ThreadOption.BackgroundThread, true);

        // The flags must be set before the ReloadDebugMenuItems call below, because that method
        // reads them to choose which items to add.
        _isAndroidKiosk = isAndroidKioskUseCase.Run();
        _isKioskUseCase = isKioskUseCase.Run();

        ReloadDebugMenuItems();
    }

    public void Disable()
    {
        // Only the flag is cleared here. The current menu list stays as it is until
        // ReloadDebugMenuItems next runs, for example on the next SiteConnectedEvent.
        _debugSettingsService.IsDebugEnabled = false;
        _logger.LogInformation("Debug mode was disabled");
    }

    public void Enable()
    {
        _logger.LogInformation("Trying to enable debug-mode");
        // Debug mode is enabled only when a profile is loaded and its email address contains the
        // fixed domain fragment. Otherwise the call is just logged and nothing changes.
        if (_profileService.Profile is { } && _profileService.Profile.EmailAddress.Contains("@syvatro."))
        {
            EnableDebugMode();
            return;
        }

        _logger.LogInformation("UserProfile is null or user is not a SyvaTro employee");
    }

    private void EnableDebugMode()
    {
        _debugSettingsService.IsDebugEnabled = true;
        // Rebuilding right after setting the flag makes the full menu appear at once, instead of
        // the empty list built while debug was off.
        ReloadDebugMenuItems();
        _logger.LogInformation("Debug mode was enabled");
    }

    private void SimulateRandomShot()
    {
        // Ordering by a fresh Guid per element shuffles the four named launch presets, and First
        // takes one at random.
        SimulateBallLaunch launchCommand = new SimulateBallLaunch[]
        {
            SimulateBallLaunch.Driver,
            SimulateBallLaunch.Default,
            SimulateBallLaunch.SixIron,
            SimulateBallLaunch.ThreeWood
        }.OrderBy(x => Guid.NewGuid()).First();

        // The session's current target is preferred. Otherwise a random site target is used, and
        // if the site has no target list, TargetId is left null.
        Target? target = _sessionService.Target ?? _siteService.Targets?.OrderBy(x => Guid.NewGuid()).First();

        SimulateShotRequest request = new SimulateShotRequest
        {
            TargetId = target?.Id,
            SpeedFactor = 1,
            SimulateBallLaunch = launchCommand
        };

        _simulateShotService.SimulateShotOnSiteServer(request);
    }

    private SimulateShotRequest RequestFromPreset(SimulateShotPreset preset)
    {
        // The target is chosen the same way as in SimulateRandomShot: the session target first,
        // then a random site target. The preset supplies only the four launch values, and
        // SpeedFactor is not set here.
        var target = _sessionService.Target ?? _siteService.Targets?.OrderBy(x => Guid.NewGuid()).First();
        var request = new SimulateShotRequest
        {
            TargetId = target?.Id,
            SimulateBallLaunch = new SimulateBallLaunch
            {
                BallSpeed = preset.BallSpeed,
                LaunchAngle = preset.LaunchAngle,
                SpinAxis = preset.SpinAxis,
                SpinRate = preset.SpinRate
            }
        };
        // A preset with a dynamic bay position also turns on DynamicBay, so the shot is placed at
        // that location. Without one, both fields keep their defaults.
        if (preset.DynamicBayPosition is not null)
        {
            request.DynamicBay = true;
            request.DynamicBayLocation = preset.DynamicBayPosition;
        }
        return request;
    }

    private void ReloadDebugMenuItems()
    {
        _logger.LogInformation("ReloadDebugMenuItems: invoked.");
        // With debug off, an empty list is still published so any visible menu empties instead of
        // keeping stale items.
        if (!_debugSettingsService.IsDebugEnabled)
        {
            _logger.LogInformation("ReloadDebugMenuItems: _debugSettingsService.IsDebugEnabled = false;");
            _debugMenuItems = new List<DebugMenuItem>();
            _eventService.GetEvent<DebugMenuItemsChangedEvent>().Publish();
            return;
        }

        _logger.LogInformation("ReloadDebugMenuItems: _debugSettingsService.IsDebugEnabled = true;");
        var newDebugMenuItems = new List<DebugMenuItem>();

        newDebugMenuItems.Add(new DebugMenuItem
        {
            Title = "API",
            IsDropdown = true,
            ShowOptions = bundle => _navigationService.Navigate<ApiSettingsViewModel>(new MvxBundle(bundle))
        });

        // Kiosk installs leave out the Friends and Integrated Sign-in items.
        if (!_isKioskUseCase)
        {
            newDebugMenuItems.Add(new DebugMenuItem
            {
                Title = "Friends",
                IsDropdown = true,
                ShowOptions = bundle => _navigationService.Navigate<ApiSettingsViewModel>(new MvxBundle(bundle))
            });
        }

        if (!_isKioskUseCase)
        {
            newDebugMenuItems.Add(new DebugMenuItem
            {
                Title = "Integrated Sign-in",
                Action = _ => _navigationService.Navigate<MandatorySignInViewModel>()
            });
        }

        newDebugMenuItems.Add(new DebugMenuItem
        {
            Title = "Disable Debug",
            Action = _ =>
            {
                // Disable runs only after the user confirms, and the follow-up alert tells them it
                // took effect.
                _userInteraction.Confirm("Are you sure you want to disable debug mode?", () =>
                {
                    Disable();
                    _userInteraction.Alert("Debug mode disabled.", null, "Debug mode");
                }, "Debug Mode", Strings.Affirmation, Strings.Negation);
            }
        });

        newDebugMenuItems.Add(new DebugMenuItem
        {
            Title = "Log",
            Action = _ => _eventService.GetEvent<ShowInAppLogViewerEvent>().Publish(),
            LongPressAction = v =>
            {
                try
                {
                    // A long press zips every .clef file in the log folder into Logs.zip in the
                    // temp folder, replacing any older zip, and shares it.
                    string logFolder = LoggingHelper.GetLogFolder();
                    string zipPath = Path.Combine(Path.GetTempPath(), "Logs.zip");
                    var dir = new DirectoryInfo(logFolder);
                    if (File.Exists(zipPath))
                        File.Delete(zipPath);

                    // The archive is disposed at the end of this block, before ShareFile runs,
                    // which writes the zip's closing data. Sharing inside the block would hand
                    // over an incomplete file.
                    using (var zipToOpen = new FileStream(zipPath, FileMode.Create, FileAccess.Write))
                    {
                        using var archive = new ZipArchive(zipToOpen, ZipArchiveMode.Create, leaveOpen: false);
                        foreach (var file in dir.GetFiles("*.clef"))
                        {
                            var entry = archive.CreateEntry(file.Name, CompressionLevel.Optimal);
                            // FileShare.ReadWrite lets the log files be read while the logger may
                            // still have them open for writing.
                            using var stream = File.Open(file.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                            using var entryStream = entry.Open();
                            stream.CopyTo(entryStream);
                        }
                    }
                    _platformHelperService.ShareFile(v, zipPath);
                }
                catch (Exception e)
                {
                    _userInteraction.Alert($"Could not share all logs: {e.Message}");
                    _logger.LogError(e, "Could not share all logs");
                }
            }
        });

        newDebugMenuItems.Add(new DebugMenuItem
        {
            Tag = "simulate",
            Title = "Simulate (preset)",
            IsDropdown = true,
            Action = _ =>
            {
                _logger.LogInformation("Simulate (preset)");
                // The preset marked Selected is used. When none is selected, or the selected one
                // is titled "random", a random shot is sent instead.
                var preset = _debugSettingsService.SimulateShotPresets.FirstOrDefault(p => p.Selected);
                if (preset == null || preset.Title == "random")
                {
                    SimulateRandomShot();
                }
                else
                {
                    _simulateShotService.SimulateShotOnSiteServer(RequestFromPreset(preset));
                }
            },
            ShowOptions = bundle =>
            {
                // The presets screen receives a callback, so picking any preset there fires a shot
                // at once, whether or not it is the selected one.
                var parameter = new SimulateShotParameters
                {
                    SimulatePreset = preset => _simulateShotService.SimulateShotOnSiteServer(RequestFromPreset(preset))
                };
                _navigationService.Navigate<SimulateShotPresetsViewModel, SimulateShotParameters>(parameter, new MvxBundle(bundle));
            }
        });

        newDebugMenuItems.Add(new DebugMenuItem
        {
            Title = "Delete MyBag",
            Action = _ =>
            {
                Task.Run(async () =>
                {
                    // Temporary accounts return before any prompt, so their bag is never cleared
                    // from here.
                    if (_settingsService.TemporaryAccount)
                    {
                        return;
                    }
                    // The bag is cleared only when the user answers Ok, and the confirmation alert
                    // is shown only after DeleteAllClubs completes.
                    var input = await _userInteraction.ConfirmAsync("Are you sure you want to delete ALL clubs in your bag?", null, "OK", "Cancel");
                    if (input == DrivingRangeApp.Models.UserInteractionResultType.Ok)
                    {
                        await _bagRepository.DeleteAllClubs();
                        await _userInteraction.AlertAsync("All clubs are deleted. Your bag is now empty!");
                    }
                });
            }
        });

        // Installs that are not Android kiosks get shot and bay tools plus the kiosk toggle.
        // Android kiosks get the launcher, app-control and demo items in the else branch.
        if (!_isAndroidKiosk)
        {
            newDebugMenuItems.Add(new DebugMenuItem
            {
                Title = "Flag Shot",
                Action = _ => _eventService.GetEvent<FlagStrokeEvent>().Publish()
            });

            // The bay title comes from the bay whose Id matches the last selected bay stored in
            // debug settings. With no site bay list or no match, it reads "No Bay".
            Bay? currentSelectedBay = _siteService.Bays?.FirstOrDefault(i => i.Id == _debugSettingsService.LastSelectedBay);

            string bayToShow = "No Bay";
            if (currentSelectedBay != null)
            {
                // A numeric name is shown as "Bay n" after parsing. For example, "7" becomes "Bay
                // 7" and "07" also becomes "Bay 7", while "VIP" stays "VIP".
                bayToShow = int.TryParse(currentSelectedBay.Name, out int bayNumber)
                    ? $"Bay {bayNumber}"
                    : currentSelectedBay.Name;
            }

            // The "bay" tag is how OnBayChanged finds this item later to retitle it.
            newDebugMenuItems.Add(new DebugMenuItem
            {
                Tag = "bay",
                Title = bayToShow,
                IsDropdown = true,
                ShowOptions = bundle => _navigationService.Navigate<SimulateShotBaysViewModel>(new MvxBundle(bundle))
            });

            newDebugMenuItems.Add(new DebugMenuItem
            {
                Title = "Toggle Kiosk Mode",
                Action = _ =>
                {
                    Task.Run(() =>
                    {
                        // The flipped kiosk setting is followed by a forced logout, and the alert
                        // asks for a restart. This runs on a worker via Task.Run.
                        _settingsService.KioskMode = !_settingsService.KioskMode;
                        _loginService.Logout(true);

                        _userInteraction.Alert($"Kiosk mode {(_settingsService.KioskMode ? "enabled" : "disabled")}. Please restart the app.");
                    });
                }
            });
        }
        else
        {
            newDebugMenuItems.Add(new DebugMenuItem
            {
                Title = "Start Casual Game",
                Action = async _ =>
                {
                    // The not-installed alert is shown, and execution then still continues to
                    // start the casual activity.
                    if (!_virtualGolfService.IsVirtualGolfAppInstalled)
                    {
                        _userInteraction.Alert(Strings.VirtualGolfIsNotInstalledMessage, null, Strings.VirtualGolfIsNotInstalledTitle);
                    }

                    await _navigationFlowService.StartActivity(new VirtualGolfCasual(_virtualGolfService));
                }
            });

            newDebugMenuItems.Add(new DebugMenuItem
            {
                Title = "Kill App",
                Action = _ => throw new KillAppException("Intentionally killed")
            });

            newDebugMenuItems.Add(new DebugMenuItem
            {
                Title = "Open Settings",
                Action = _ => _platformHelperService.OpenSettings()
            });

            newDebugMenuItems.Add(new DebugMenuItem
            {
                Title = "Open Browser",
                Action = _ => _platformHelperService.OpenBrowser()
            });

            newDebugMenuItems.Add(new DebugMenuItem
            {
                Title = "Open YetiLocker",
                Action = _ => _platformHelperService.OpenYetiLocker()
            });

            newDebugMenuItems.Add(new DebugMenuItem
            {
                Title = "Trigger App Update",
                Action = _ => _eventService.GetEvent<DebugTriggerUpdateEvent>().Publish()
            });

            newDebugMenuItems.Add(new DebugMenuItem
            {
                Title = "Toggle Sales Demo",
                Action = _ =>
                {
                    // The flag is flipped first, and the alert text and the choice between
                    // starting and ending demo mode both read the new value.
                    _debugSettingsService.IsSalesDemoEnabled = !_debugSettingsService.IsSalesDemoEnabled;

                    var toggleText = _debugSettingsService.IsSalesDemoEnabled ? "enabled" : "disabled";
                    _userInteraction.Alert($"Sales Demo {toggleText}");

                    if (_debugSettingsService.IsSalesDemoEnabled)
                    {
                        _demoService.StartDemoMode();
                    }
                    else
                    {
                        _demoService.EndDemoMode();
                    }
                }
            });
        }

        newDebugMenuItems.Add(new DebugMenuItem
        {
            Title = "Out of Bounds",
            Action = _ => _eventService.GetEvent<OutOfBoundsEvent>()!.Publish(OutOfBoundsEventType.PleaseBeCareful)
        });

        // The navigation flow service is resolved from the IoC container when the item is tapped,
        // rather than using the injected field.
        newDebugMenuItems.Add(new DebugMenuItem
        {
            Title = "Start VG Practice",
            Action = _ => Mvx.IoCProvider!.Resolve<INavigationFlowService>().StartActivity(ActivityType.VirtualGolfPractice)
        });

        newDebugMenuItems.Add(new DebugMenuItem
        {
            Title = "Start VG Play Courses",
            Action = _ =>
            {
                var gameService = Mvx.IoCProvider!.Resolve<IGameService>();
                // The play template is found by comparing each template's GameType with the type
                // id built from the play prefix. If no template matches, the tap does nothing.
                IGameTemplate? playGame = gameService.GameTemplates.FirstOrDefault(t => t.GameType == ActivityTypeId.TypeIdWithRevision("urn:syvatro:vg:play:"));
                if (playGame != null)
                {
                    Mvx.IoCProvider!.Resolve<INavigationFlowService>().StartActivity(playGame);
                }
            }
        });

        newDebugMenuItems.Add(new DebugMenuItem
        {
            Title = "Toggle VG",
            Action = _ => _virtualGolfService.ToggleVirtualGolfAvailability()
        });

        // The finished list is assigned in one step, then the change event tells listeners to read
        // DebugMenuItems again.
        _debugMenuItems = newDebugMenuItems;
        _eventService.GetEvent<DebugMenuItemsChangedEvent>().Publish();
    }

    private void OnSiteConnected()
    {
        // A full rebuild lets the bay title and other items reflect the newly connected site's
        // data.
        ReloadDebugMenuItems();
    }

    private void OnBayChanged(Bay bay)
    {
        // Bay changes are ignored while debug is off, and also when there is no bay item, as on
        // Android kiosks.
        if (!_debugSettingsService.IsDebugEnabled) return;

        var bayItem = DebugMenuItems.FirstOrDefault(i => i.Tag == "bay");
        if (bayItem == null) return;

        // The item's title is changed in place on the current list, using the same naming rule as
        // ReloadDebugMenuItems. A null bay shows "No Bay".
        if (bay == null)
        {
            bayItem.Title = "No Bay";
            return;
        }

        if (int.TryParse(bay.Name, out int bayNumber))
        {
            bayItem.Title = "Bay " + bayNumber;
            return;
        }
        bayItem.Title = bay.Name;
    }

    /// <summary>
    /// This exposes the current list, which is replaced by a new list on every rebuild.
    /// </summary>
    public IReadOnlyList<DebugMenuItem> DebugMenuItems => _debugMenuItems;
}
