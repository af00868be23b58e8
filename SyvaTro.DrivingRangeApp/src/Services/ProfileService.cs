/*
 * Keeps the signed-in player's profile, handicap and server system version in step with a cloud
 * login client and a cloud API client. The constructor subscribes to login, network, debug-API and
 * demo-mode events, then starts a background pass that connects and then initializes. ConnectAsync
 * builds both clients from the current login and base URLs and initializes them in parallel.
 * InitializeAsync then fetches the system version and, for non-temporary accounts, the profile and
 * the bag. The shared state is the Profile property (every set publishes ProfileUpdatedEvent), the
 * two clients, the _connecting and _cloudApiInitialized flags, and one profile picture file on
 * disk.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Polly;
using ReactiveUI;
using SyvaTro.Api.Range.Abstractions;
using SyvaTro.Api.Range.Abstractions.Extensions;
using SyvaTro.Api.Range.Abstractions.Factories;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Account;
using SyvaTro.Api.Range.Abstractions.Models.Facility;
using SyvaTro.Api.Range.Abstractions.Models.Handicap;
using SyvaTro.AppCore.Extensions;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.AppCore.Models.EventService;
using SyvaTro.DrivingRangeApp.Debugging.Models.Events;
using SyvaTro.DrivingRangeApp.Helpers;
using SyvaTro.DrivingRangeApp.Models.Events;
using SyvaTro.DrivingRangeApp.Models.Events.Debug;
using SyvaTro.DrivingRangeApp.Models.Events.Demo;
using SyvaTro.DrivingRangeApp.Models.Events.Profile;
using SyvaTro.DrivingRangeApp.Models.Settings;
using SyvaTro.DrivingRangeApp.Repositories.Interfaces;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.ViewModels.MainScreen;

#endregion

namespace SyvaTro.DrivingRangeApp.Services
{
    public class ProfileService : BaseService, IProfileService
    {
        /// <summary>
        /// Used only by UpdateHandicap, keyed per profile id, to serve a stored handicap record and
        /// refresh it from the API.
        /// </summary>
        private readonly ICache _cache;

        /// <summary>
        /// Called in ConnectAsync with the current login and API base URL, so every reconnect
        /// replaces CloudApi with a fresh client.
        /// </summary>
        private readonly CloudApiFactory.Create _cloudApiFactory;

        /// <summary>
        /// Called in ConnectAsync with the current login and login base URL to build a fresh
        /// CloudLogin on each connect.
        /// </summary>
        private readonly CloudLoginFactory.Create _cloudLoginFactory;
        /// <summary>
        /// Resolved from the IoC container on first use in PreHeatMyBag, not injected, so the
        /// repository is created only when a bag prefetch actually runs.
        /// </summary>
        private readonly Lazy<IBagRepository> _bagRepository = new(() => Mvx.IoCProvider.Resolve<IBagRepository>());
        private readonly ILogger<ProfileService> _logger;
        private readonly IPlatformHelperService _platformHelperService;
        private readonly IProgressHudService _progressHudService;
        private readonly IErrorHandlingService _errorHandlingService;
        private readonly ILoginService _loginService;
        private readonly IQuavitoEventService _eventService;
        private readonly ISettingsService _settingsService;
        private readonly IUserInteraction _userInteraction;
        private readonly IVersionService _versionService;

        /// <summary>
        /// Set by the CloudApi Initialized event and cleared whenever that handler is detached;
        /// OnNetworksChanged reads it to skip reconnecting once the API is up.
        /// </summary>
        private bool _cloudApiInitialized;

        /// <summary>
        /// True while ConnectAsync runs; OnNetworksChanged reads it so a network change does not
        /// start a second connect.
        /// </summary>
        private bool _connecting;
        private SettingsProfile _profile;

        public ProfileService(ILogger<ProfileService> logger,
            IQuavitoEventService eventService,
            ISettingsService settingsService,
            ILoginService loginService,
            IProgressHudService progressHudService,
            IErrorHandlingService errorHandlingService,
            IVersionService versionService,
            IPlatformHelperService platformHelperService,
            CloudLoginFactory.Create cloudLoginFactory,
            CloudApiFactory.Create cloudApiFactory,
            IUserInteraction userInteraction,
            ICache cache)
        {
            _logger = logger;
            _eventService = eventService;
            _settingsService = settingsService;
            _loginService = loginService;
            _progressHudService = progressHudService;
            _errorHandlingService = errorHandlingService;
            _versionService = versionService;
            _platformHelperService = platformHelperService;
            _cloudLoginFactory = cloudLoginFactory;
            _cloudApiFactory = cloudApiFactory;
            _userInteraction = userInteraction;
            _cache = cache;

            // OnLoginChanged returns a task that this lambda drops, so that method catches and
            // logs its own exceptions.
            _eventService.GetEvent<LoginChangingEvent>()
                .Subscribe(() => { OnLoginChanged(); }, ThreadOption.PublisherThread, true);
            _eventService.GetEvent<AvailableNetworksChangedEvent>()
                .Subscribe(OnNetworksChanged, ThreadOption.PublisherThread, true);
            _eventService.GetEvent<DebugApiChangedEvent>().Subscribe(OnDebugApiChanged, ThreadOption.PublisherThread,
                true);
            _eventService.GetEvent<DemoModeActivationChangeEvent>().Subscribe(OnDemoModeActivationChanged,
                ThreadOption.PublisherThread, true);

            // A temporary account starts with a null profile, which makes UpdateHandicap and
            // HasAcceptedMandatoryConsents bail out. Setting Profile here already publishes
            // ProfileUpdatedEvent during construction.
            if (!_settingsService.TemporaryAccount) Profile = _settingsService.Profile;

            // Runs on the thread pool so construction does not wait on the network;
            // ConnectAndInitPlayerService logs its own failures instead of throwing.
            Task.Run(() => ConnectAndInitPlayerService());
        }

        public ICloudLogin CloudLogin { get; private set; }

        public ICloudClient CloudApi { get; private set; }

        /// <summary>
        /// The last initialization run. InitializeAsync shares it while it is running or has
        /// succeeded, and OnLoginChanged sets it to null to force a new run.
        /// </summary>
        public MvxNotifyTask InitializeTask { get; private set; }

        public SettingsProfile Profile
        {
            get => _profile;
            private set
            {
                _profile = value;
                _eventService.GetEvent<ProfileUpdatedEvent>().Publish();
            }
        }

        public Handicap Handicap { get; private set; }

        public SystemVersion SystemVersion { get; private set; }

        /// <summary>
        /// True only when all three conditions hold. For example, a phone outside kiosk mode on a
        /// temporary account gets the warning, while the same account on a tablet does not.
        /// </summary>
        public bool TemporaryAccountWarning => !_settingsService.KioskMode &&
                                               !_platformHelperService.IsTablet &&
                                               _settingsService.TemporaryAccount;

        /// <summary>
        /// Logs out only when the login endpoint itself changed. The handler is detached before the
        /// clients are dropped so the old API client can no longer set _cloudApiInitialized, and
        /// then a full reconnect starts.
        /// </summary>
        private void OnDebugApiChanged(DebugApiChangedEventArgs args)
        {
            if (args.CloudLoginChanged) _loginService.Logout(true);

            if (CloudApi != null)
            {
                CloudApi.Initialized -= OnCloudApiInitialized;
            }

            CloudLogin = null;
            CloudApi = null;
            _cloudApiInitialized = false;

            Task.Run(() => ConnectAndInitPlayerService());
        }

        /// <summary>
        /// Exceptions from either step are logged as warnings and not rethrown. UpdateHandicap
        /// still runs afterwards and returns early by itself when no API client or profile id
        /// exists.
        /// </summary>
        private async Task ConnectAndInitPlayerService(CancellationToken cancellationToken = default)
        {
            try
            {
                await ConnectAsync(cancellationToken).ConfigureAwait(false);
                await InitializeAsync(cancellationToken)
                    .ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, "Exception when connecting or initializing profile service APIs.");
            }

            UpdateHandicap(cancellationToken);
        }

        /// <summary>
        /// Reconnects only when internet is available again and the API is neither already
        /// initialized nor in the middle of connecting.
        /// </summary>
        private void OnNetworksChanged(AvailableNetworksChangedEventArgs args)
        {
            if (!args.IsInternetAvailable)
                return;
            if (_cloudApiInitialized || _connecting)
                return;

            Task.Run(() => ConnectAndInitPlayerService());
        }

        public async Task ConnectAsync(CancellationToken cancellationToken = default)
        {
            // This is reset on every failure path and in the finally block, so it covers the whole
            // connect including failures. The flag is not synchronized, so two callers racing can
            // both pass the check in OnNetworksChanged.
            _connecting = true;
            // Detach from the client that is about to be replaced, so a late Initialized event
            // from it cannot mark the new connection as ready.
            if (CloudApi != null)
            {
                CloudApi.Initialized -= OnCloudApiInitialized;
                _cloudApiInitialized = false;
            }

            try
            {
                // The login service must be initialized first because both factories below read
                // its Login.
                await _loginService.InitializeAsync()
                    .ConfigureAwait(false);

                CloudLogin = _cloudLoginFactory(_loginService.Login, _settingsService.CloudLoginBaseUrl.AbsoluteUri);
                CloudApi = _cloudApiFactory(_loginService.Login, _settingsService.CloudAPIBaseUrl.AbsoluteUri);
                CloudApi.Initialized += OnCloudApiInitialized;
            }
            catch
            {
                // This first try has no finally, so the flag has to be cleared here before
                // rethrowing; the finally further down only covers the initialization phase.
                _connecting = false;
                throw;
            }
            try
            {
                // Both clients initialize concurrently. Awaiting WhenAll rethrows only the first
                // failure, and each Init method has already logged its own exception before this
                // point.
                await Task.WhenAll(new List<Task>
                    {
                        InitCloudLogin(cancellationToken),
                        InitCloudApi(cancellationToken)
                    })
                    .ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                _logger.LogCritical(ex, "Could not initialize cloud login or api");
                _errorHandlingService.NotifyUser(ex, GetType(), false, nameof(ConnectAsync));
                // Resolved only on failure. SiteInfo is null-conditional, so missing site info
                // reports a null "Site" value instead of throwing inside the handler.
                var siteService = Mvx.IoCProvider.Resolve<ISiteService>();
                _errorHandlingService.TrackHandledException(
                    new Exception("Could not initialize cloud login or api", ex),
                    new Dictionary<string, string>
                    {
                        {"Site", siteService.SiteInfo?.DisplayName},
                        {"Site Server Url", _settingsService.SiteBaseUrl.ToString()},
                        {"Cloud Login Url", _settingsService.CloudLoginBaseUrl.ToString()},
                        {"Cloud API Url", _settingsService.CloudAPIBaseUrl.ToString()}
                    });
                throw;
            }
            finally
            {
                _connecting = false;
            }
        }

        private void OnCloudApiInitialized(object sender, EventArgs e)
        {
            _cloudApiInitialized = true;
        }

        private async Task InitCloudLogin(CancellationToken cancellationToken)
        {
            try
            {
                // Retried under the base class's DefaultRetryPolicy. Once retries are exhausted
                // the exception is logged and rethrown so ConnectAsync reports the connect as
                // failed.
                await DefaultRetryPolicy.ExecuteAsync(ct => CloudLogin.InitializeAsync(ct), cancellationToken)
                    .ConfigureAwait(false);
            }
            catch (Exception e)
            {
                ApiExceptionLoggingHandler.HandleApiExceptions("OnCloudApiInitialized", _logger, e);
                throw;
            }
        }

        private async Task InitCloudApi(CancellationToken cancellationToken)
        {
            try
            {
                await DefaultRetryPolicy.ExecuteAsync(ct => CloudApi.InitializeAsync(ct), cancellationToken)
                    .ConfigureAwait(false);
                // Published only after a successful initialization, so listeners can assume
                // CloudApi is usable.
                _eventService.GetEvent<CloudApiInitializedEvent>().Publish();
            }
            catch (Exception e)
            {
                ApiExceptionLoggingHandler.HandleApiExceptions("InitCloudApi", _logger, e);
                throw;
            }
        }

        public Task InitializeAsync(CancellationToken cancellationToken = default)
        {
            // The property pattern matches only a non-null task that has not faulted or been
            // canceled. A running or completed run is reused, and a failed one is replaced by a
            // fresh attempt.
            if (InitializeTask is {IsFaulted: false, IsCanceled: false}) return InitializeTask.Task;

            var updateTasks = new List<Task>
            {
                UpdateSystemVersion(cancellationToken)
            };

            // Temporary accounts have no profile or bag on the server, so they only fetch the
            // system version.
            if (!_settingsService.TemporaryAccount)
            {
                updateTasks.Add(UpdateProfile(true, cancellationToken: cancellationToken));
                updateTasks.Add(PreHeatMyBag(cancellationToken));
            }

            // MvxNotifyTask watches the combined task and calls this callback when it fails. The
            // same task is returned, so awaiting callers also see the failure.
            InitializeTask = MvxNotifyTask.Create(Task.WhenAll(updateTasks), exception =>
            {
                // Authentication failures (AuthErrorException or HTTP 401) log the user out and
                // show a login-expired alert instead of the generic error notification that all
                // other exceptions get.
                if (exception is AuthErrorException || exception is ApiRequestException apiException &&
                    apiException.StatusCode == HttpStatusCode.Unauthorized)
                {
                    _loginService.Logout(true);
                    _logger.LogCritical(exception, "Error in InitializeAsync");
                    _userInteraction.Alert(Strings.LoginExpired, null, Strings.Error);
                    return;
                }

                _logger.LogCritical(exception, "Error in InitializeAsync");
                _errorHandlingService.NotifyUser(exception, GetType(), false, nameof(InitializeAsync));
            });

            return InitializeTask.Task;
        }

        /// <summary>
        /// Does nothing on Android or unless third-party tracking was denied. Otherwise every
        /// consent of every partner is flagged not accepted and sent back through AcceptConsents,
        /// which posts each Accepted flag and so records a refusal. GetAccountPartners returns an
        /// empty list on errors, so a failed fetch sends nothing.
        /// </summary>
        public async Task DenyConsents(CancellationToken cancellationToken)
        {
            if (_platformHelperService.Platform == Platform.Android)
                return;

            if (!_settingsService.Apple3rdPartyTrackingDenied)
                return;

            var allConsents = (await GetAccountPartners(cancellationToken).ConfigureAwait(false))
                .SelectMany(c => c.Consents)
                .ToList();

            foreach (var consent in allConsents)
                consent.Accepted = false;

            if (allConsents.Count > 0)
                await AcceptConsents(allConsents, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Skips the request when there is no API client, when the profile is the demo one (first
        /// name "Demo"), or when there is no profile id. For example, profile id 42 gives the cache
        /// key "ProfileHandicap42".
        /// </summary>
        private void UpdateHandicap(CancellationToken cancellationToken)
        {
            if (CloudApi == null || Profile?.FirstName == "Demo" ||
                Profile?.Id == null) return;

            var cacheKey = "ProfileHandicap" + Profile.Id;

            // The fetch is subscribed on the task pool and observed on the main thread, so
            // Handicap is set and the event published from the UI thread. Each value the cache
            // observable emits replaces Handicap.
            _cache.GetAndFetchLatest(cacheKey, () => CloudApi.HandicapApi.GetHandicapRecord(cancellationToken))
                .SubscribeOn(RxApp.TaskpoolScheduler)
                .ObserveOn(RxApp.MainThreadScheduler)
                .Subscribe(hcp =>
                {
                    // A null record means the player has no handicap, so it maps to
                    // Handicap.NotFound instead of leaving the previous value.
                    if (hcp == null)
                        Handicap = Handicap.NotFound;
                    else
                        Handicap = new Handicap(hcp.HcpNew, hcp.HcpChange);

                    _eventService.GetEvent<HandicapUpdatedEvent>().Publish();
                }, ex =>
                {
                    _logger.LogError(ex, "Failed to update profile handicap");
                    // Only a 404 clears the handicap. Any other error is logged only, and the
                    // previously loaded Handicap stays in place.
                    if (ex is ApiRequestException apiRequestException
                        && apiRequestException.StatusCode == HttpStatusCode.NotFound)
                    {
                        // If no handicap record was found, just clear the profile handicap (don't rethrow)
                        Handicap = Handicap.NotFound;
                        _eventService.GetEvent<HandicapUpdatedEvent>().Publish();
                    }
                });
        }

        /// <summary>
        /// Warms the bag repository for the current account. It is skipped without an API client,
        /// because the repository fetch depends on it.
        /// </summary>
        private Task PreHeatMyBag(CancellationToken cancellationToken)
        {
            if (CloudApi == null)
                return Task.CompletedTask;

            return _bagRepository.Value.GetCurrentBag(true, cancellationToken);
        }

        public async Task ResetPasswordAsync(ResetPassword request,
            CancellationToken cancellationToken = default)
        {
            // The HUD is dismissed on both the success and failure paths below, so it never stays
            // on screen after this call.
            _progressHudService.Show(Strings.LoadingView_LoadingText);
            try
            {
                await CloudLogin.ResetPasswordAsync(request, cancellationToken).ConfigureAwait(false);
                _progressHudService.Dismiss();
            }
            catch (Exception e)
            {
                _progressHudService.Dismiss();

                // ErrorResponseException passes through without a user notification so the caller
                // can present the server's own error; any other exception is reported, logged and
                // rethrown.
                if (e is ErrorResponseException)
                    throw;

                _errorHandlingService.NotifyUser(e, GetType(), true, nameof(ResetPasswordAsync));

                _logger.LogWarning(e, "Could not reset password");
                throw;
            }
        }

        public async Task<bool> ChangePassword(string currentPassword, string newPassword,
            CancellationToken cancellationToken = default)
        {
            _progressHudService.Show(Strings.LoadingView_LoadingText);
            try
            {
                var request = new ChangePassword
                {
                    CurrentPassword = currentPassword,
                    NewPassword = newPassword
                };

                // Returns the cloud response as is. A non-server failure also shows a
                // change-password alert in addition to the generic notification.
                var response = await CloudLogin.ChangePasswordAsync(request, cancellationToken).ConfigureAwait(false);
                _progressHudService.Dismiss();
                return response;
            }
            catch (Exception e)
            {
                _progressHudService.Dismiss();

                if (e is ErrorResponseException)
                    throw;

                _errorHandlingService.NotifyUser(e, GetType(), true, nameof(ChangePassword));

                _logger.LogWarning(e, Strings.PlayerCouldntChangePassword);
                _userInteraction.Alert(Strings.PlayerCouldntChangePassword, null,
                    Strings.ChangePassword);
                throw;
            }
        }

        public async Task<bool> SaveProfileAsync(Profile profile, CancellationToken cancellationToken = default)
        {
            _progressHudService.Show(Strings.LoadingView_LoadingText);
            try
            {
                var apiProfile = await CloudLogin.SaveProfileAsync(profile, cancellationToken).ConfigureAwait(false);
                Profile = new SettingsProfile(apiProfile)
                {
                    PictureETag = Profile.PictureETag,
                    PicturePath = Profile.PicturePath
                };
                _progressHudService.Dismiss();
                _eventService.GetEvent<ProfileUpdatedEvent>().Publish();
                return true;
            }
            catch (Exception e)
            {
                _progressHudService.Dismiss();

                if (e is ErrorResponseException)
                    throw;

                _errorHandlingService.NotifyUser(e, GetType(), true, nameof(SaveProfileAsync));

                _logger.LogWarning(e, "Could not save profile");
                throw;
            }
        }

        public async Task<bool> ChangeEmailAsync(ChangeEmailAddress request,
            CancellationToken cancellationToken = default)
        {
            _progressHudService.Show(Strings.LoadingView_LoadingText);
            try
            {
                var result = await CloudLogin.ChangeEmailAddressAsync(request, cancellationToken)
                    .ConfigureAwait(false);
                // Refetches the profile, without downloading the picture, so Profile shows the new
                // address; any failure here also lands in the catch below.
                await UpdateProfile(cancellationToken: cancellationToken).ConfigureAwait(false);
                _progressHudService.Dismiss();
                return result;
            }
            catch (Exception e)
            {
                _progressHudService.Dismiss();

                if (e is ErrorResponseException)
                    throw;

                _errorHandlingService.NotifyUser(e, GetType(), true, nameof(ChangeEmailAsync));

                _logger.LogWarning(e, "Could not change email address");
                throw;
            }
        }

        /// <summary>
        /// Returns (ETag, local path). It returns (null, null) for an empty URL, a null download
        /// result or any exception. The null ETag forces a full download, and there is a 5-second
        /// timeout.
        /// </summary>
        private async Task<(string, string)> GetProfilePictureAsync(string profilePictureUrl)
        {
            if (string.IsNullOrEmpty(profilePictureUrl))
                return (null, null);

            try
            {
                var imageResult = await HttpClientHelper
                    .GetWithEtagAsync<Stream>(profilePictureUrl, etag: null, timeout: TimeSpan.FromSeconds(5))
                    .ConfigureAwait(false);

                if (imageResult == null)
                    return (null, null);

                // The downloaded stream is disposed once the file is written. The path in the
                // tuple is null when the disk save failed.
                using (imageResult.Data)
                {
                    var picturePath = await SaveProfilePictureToDisk(imageResult.Data).ConfigureAwait(false);

                    return (imageResult.Etag, picturePath);
                }
            }
            catch (Exception e)
            {
                _logger.LogWarning(e, "Could not get profile picture");
            }

            return (null, null);
        }

        /// <summary>
        /// Uploads a new picture in four steps: it writes the stream to the local file, rewinds it
        /// and uploads it, refetches the profile for the new picture URL, and then polls that URL
        /// until the server reports an ETag other than the old one. The stream must be seekable and
        /// is disposed by this method.
        /// </summary>
        public async Task UploadProfilePictureAsync(Stream imageStream, CancellationToken cancellationToken = default)
        {
            try
            {
                // Captured before DeleteProfilePictureFromDisk nulls Profile.PictureETag, so the
                // polling below compares against the tag from before the upload.
                var etag = Profile.PictureETag;
                var picturePath = string.Empty;

                using (imageStream)
                {
                    DeleteProfilePictureFromDisk();
                    _logger.LogInformation("Save new image to disk");
                    picturePath = await SaveProfilePictureToDisk(imageStream, cancellationToken).ConfigureAwait(false);
                    _logger.LogInformation("Saved new image to disk, path: " + picturePath);

                    // SaveProfilePictureToDisk read the stream to the end, so it is rewound again
                    // before the same bytes are uploaded.
                    imageStream.Seek(0, SeekOrigin.Begin);
                    _logger.LogInformation("Uploading profile picture, current ETag " + etag);
                    await CloudLogin.UploadProfilePicture(imageStream, cancellationToken).ConfigureAwait(false);
                    _logger.LogInformation("Uploaded profile picture");
                }

                // Fetch profile to get new ProfileImageUrl
                await UpdateProfile(cancellationToken: cancellationToken).ConfigureAwait(false);

                // UpdateProfile without getProfilePicture copies the current path, which the
                // delete above already cleared. So the saved file's path is restored here, unless
                // saving failed and left it empty.
                if (!string.IsNullOrEmpty(picturePath))
                {
                    _logger.LogInformation("Updated profile with new picture");
                    Profile.PicturePath = picturePath;
                }

                _eventService.GetEvent<ProfileUpdatedEvent>().Publish();

                _logger.LogInformation("Checking for new ETag in blob storage");
                // At most 15 requests, one second apart. The loop stops early on a null result, on
                // a changed ETag or on cancellation. For example, if the third request sees a new
                // ETag, two one-second delays have passed.
                var maxAttempts = 15;
                var currentAttempt = 0;
                while (!cancellationToken.IsCancellationRequested)
                {
                    if (currentAttempt == maxAttempts)
                    {
                        _logger.LogWarning("Failed to get profile picture after 15 attempts. Bailing out...");
                        break;
                    }

                    var imageResult = await HttpClientHelper
                        .GetWithEtagAsync<Stream>(Profile.PictureUrl, etag, TimeSpan.FromSeconds(10), cancellationToken)
                        .ConfigureAwait(false);

                    if (imageResult == null)
                    {
                        _logger.LogInformation("Got no result...");
                        break;
                    }

                    // Only the ETag matters here, so the downloaded body is disposed right away.
                    imageResult.Data?.Dispose();

                    // ETAG is changed so the image is not null and is uploaded
                    if (etag != imageResult.Etag)
                    {
                        _logger.LogInformation("Got new ETag " + imageResult.Etag);
                        Profile.PictureETag = imageResult.Etag;
                        break;
                    }

                    // ETAG is not changed, image is not uploaded
                    await Task.Delay(1000, cancellationToken).ConfigureAwait(false);
                    currentAttempt++;
                }

                _progressHudService.Dismiss();
            }
            catch (Exception ex)
            {
                _progressHudService.Dismiss();

                if (ex is ErrorResponseException)
                    throw;

                _errorHandlingService.NotifyUser(ex, GetType(), true, nameof(UploadProfilePictureAsync));

                _logger.LogWarning(ex, "Could not upload profile picture");
                throw;
            }
        }

        public async Task RemoveProfilePictureAsync(CancellationToken cancellationToken = default)
        {
            _progressHudService.Show(Strings.LoadingView_LoadingText);
            try
            {
                // After removal the code waits one second before refetching. clearPicture then
                // nulls the picture fields even if the fetched profile still carries a picture
                // URL.
                await DefaultRetryPolicy.ExecuteAsync(ct => CloudLogin.RemoveProfilePicture(ct), cancellationToken)
                    .ConfigureAwait(false);
                await Task.Delay(TimeSpan.FromSeconds(1), cancellationToken).ConfigureAwait(false);
                DeleteProfilePictureFromDisk();
                await UpdateProfile(clearPicture: true, cancellationToken: cancellationToken).ConfigureAwait(false);
                _progressHudService.Dismiss();
            }
            catch (Exception e)
            {
                _progressHudService.Dismiss();

                if (e is ErrorResponseException)
                    throw;

                _errorHandlingService.NotifyUser(e, GetType(), true, nameof(RemoveProfilePictureAsync));
                _logger.LogWarning(e, "Could not remove the profile picture");
                throw;
            }
        }

        /// <summary>
        /// One fixed file in the documents folder holds the picture, so every save replaces the
        /// previous one.
        /// </summary>
        private string GetProfilePicturePath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
                "profile.jpg");
        }

        /// <summary>
        /// Deletes both the recorded path and the default path, because Profile.PicturePath may
        /// point elsewhere. It then clears the in-memory path and ETag, and it tolerates a null
        /// Profile.
        /// </summary>
        private void DeleteProfilePictureFromDisk()
        {
            if (Profile?.PicturePath != null && File.Exists(Profile.PicturePath))
                File.Delete(Profile.PicturePath);

            var defaultPath = GetProfilePicturePath();
            if (File.Exists(defaultPath))
                File.Delete(defaultPath);

            if (Profile != null)
                Profile.PicturePath = null;

            if (Profile != null)
                Profile.PictureETag = null;
        }

        /// <summary>
        /// Returns the file path on success, or null after logging any failure in the open or copy.
        /// The existing file is deleted first because FileMode.CreateNew throws if the file already
        /// exists. Directory creation sits outside the try, so failures there propagate to the
        /// caller.
        /// </summary>
        private async Task<string> SaveProfilePictureToDisk(Stream imageStream,
            CancellationToken cancellationToken = default)
        {
            var picturePath = GetProfilePicturePath();

            var directory = Path.GetDirectoryName(picturePath);
            if (!Directory.Exists(directory))
                Directory.CreateDirectory(directory);

            DeleteProfilePictureFromDisk();
            FileStream fileStream = null;
            try
            {
                fileStream = File.Open(picturePath, FileMode.CreateNew);
                imageStream.Seek(0, SeekOrigin.Begin);
                await imageStream.CopyToAsync(fileStream, 1024, cancellationToken).ConfigureAwait(false);
                return picturePath;
            }
            catch (Exception e)
            {
                _logger.LogWarning(e, "Failed to save profile picture");
            }
            finally
            {
                // Flushes and closes the file whether the copy succeeded or not; fileStream stays
                // null only when File.Open itself failed.
                if (fileStream != null)
                {
                    await fileStream.FlushAsync().ConfigureAwait(false);
                    fileStream.Close();
                    fileStream.Dispose();
                }
            }

            return null;
        }

        /// <summary>
        /// Replaces the profile data but keeps the locally cached picture path and ETag. The
        /// current Profile must be non-null. The setter publishes ProfileUpdatedEvent; the settings
        /// copy is not touched.
        /// </summary>
        public void UpdateLocalProfile(Profile profile)
        {
            var picturePath = Profile.PicturePath;
            var etag = Profile.PictureETag;
            Profile = new SettingsProfile(profile)
            {
                PicturePath = picturePath,
                PictureETag = etag
            };
        }

        /// <summary>
        /// The outer Polly policy retries any exception three more times (four attempts in all)
        /// around a call that DefaultRetryPolicy already retries. A persistent failure therefore
        /// runs the request repeatedly before the final exception is logged and rethrown.
        /// </summary>
        public async Task UpdateProfile(bool getProfilePicture = false, bool clearPicture = false,
            CancellationToken cancellationToken = default)
        {
            Profile apiProfile;
            string etag = null;
            string path = null;
            try
            {
                (apiProfile, etag, path) = await Policy
                    .Handle<Exception>()
                    .RetryAsync(3)
                    .ExecuteAsync(async () =>
                    {
                        // Thrown inside the retried delegate, so a missing client is also
                        // attempted four times before failing.
                        if (CloudLogin == null)
                            throw new ArgumentException("CloudLogin cannot be null");

                        string etag = null;
                        string path = null;

                        var prof = await DefaultRetryPolicy.ExecuteAsync(
                                ct => CloudLogin.GetProfileAsync(ct),
                                cancellationToken)
                            .ConfigureAwait(false);

                        // Only when asked does it download the picture and return a fresh ETag and
                        // path; a failed download gives nulls without failing the update.
                        if (getProfilePicture)
                        {
                            (etag, path) = await GetProfilePictureAsync(prof?.PictureUrl)
                                .ConfigureAwait(false);
                        }

                        return (prof, etag, path);
                    })
                    .ConfigureAwait(false);
            }
            catch (Exception e)
            {
                ApiExceptionLoggingHandler.HandleApiExceptions("UpdateProfile", _logger, e);
                throw;
            }

            // A null profile from the server leaves both Profile and the settings copy unchanged.
            if (apiProfile == null)
                return;

            // Without getProfilePicture the picture fields are copied from the current Profile,
            // which must then be non-null.
            var profile = new SettingsProfile(apiProfile)
            {
                PictureETag = getProfilePicture ? etag : Profile.PictureETag,
                PicturePath = getProfilePicture ? path : Profile.PicturePath
            };

            if (clearPicture)
            {
                profile.PictureETag = null;
                profile.PicturePath = null;
                profile.PictureUrl = null;
            }

            // Persists the profile to settings and replaces the in-memory Profile, which publishes
            // ProfileUpdatedEvent.
            _settingsService.Profile = Profile = profile;
        }

        private async Task UpdateSystemVersion(CancellationToken cancellationToken)
        {
            try
            {
                // With no API client the version check is skipped silently, so InitializeAsync can
                // still complete.
                if (CloudApi == null)
                    return;

                var systemVersion = await DefaultRetryPolicy.ExecuteAsync(ct => CloudApi.GetSystemVersionAsync(ct),
                        cancellationToken)
                    .ConfigureAwait(false);

                SystemVersion = systemVersion;
                // A failed fetch or validation is logged and rethrown, which faults the whole
                // InitializeAsync run.
                await ValidateSystemVersion(SystemVersion).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                ApiExceptionLoggingHandler.HandleApiExceptions("UpdateSystemVersion", _logger, e);
                throw;
            }
        }

        private async Task ValidateSystemVersion(SystemVersion systemVersion)
        {
            // Navigates only when an update is required and a navigation service is registered;
            // otherwise the outdated version goes unreported here.
            if (_versionService.IsUpdateRequired(systemVersion) && Mvx.IoCProvider.TryResolve(out IMvxNavigationService navigationService))
            {
                _logger.LogWarning("User has old App Version. Navigating to Update Required View");
                await navigationService.Navigate<UpdateRequiredViewModel>();
            }
        }

        public async Task<bool> CheckUniqueness(string username, CancellationToken cancellationToken = default)
        {
            // Returns false without calling the server when no login client exists yet.
            if (CloudLogin == null)
                return false;

            try
            {
                return await DefaultRetryPolicy.ExecuteAsync(ct => CloudLogin.CheckUsernameUniquenessAsync(username, ct),
                        cancellationToken)
                    .ConfigureAwait(false);
            }
            catch (Exception e)
            {
                if (e is ErrorResponseException)
                    throw;

                _errorHandlingService.NotifyUser(e, GetType(), true, nameof(CheckUniqueness));

                _logger.LogWarning(e, "Could not check uniqueness");
                throw;
            }
        }

        /// <summary>
        /// Runs on each LoginChangingEvent and returns early, without publishing LoginChangedEvent,
        /// until both clients exist. It points both clients at the new login. A logout clears the
        /// profile in memory and settings. A login discards the cached InitializeTask so the new
        /// account gets a fresh run with a 20-second timeout, then refreshes the handicap.
        /// </summary>
        private async Task OnLoginChanged()
        {
            try
            {
                if (CloudLogin == null)
                    return;

                if (CloudApi == null)
                    return;

                CloudLogin.Login = _loginService.Login;
                CloudApi.Login = _loginService.Login;

                if (_loginService.Login == null)
                {
                    Profile = _settingsService.Profile = null;
                    _eventService.GetEvent<AccountStatsUpdatedEvent>().Publish();
                }
                else
                {
                    InitializeTask = null;
                    await InitializeAsync(new CancellationTokenSource(TimeSpan.FromSeconds(20)).Token)
                        .ConfigureAwait(false);
                    UpdateHandicap(default);
                }

                // Published after either branch. It is skipped if initialization throws, since
                // that exception is caught and logged below.
                _eventService.GetEvent<LoginChangedEvent>().Publish();
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Exception trying to Initialize after LoginChangingEvent");
            }
        }

        /// <summary>
        /// Only deactivating demo mode clears the profile; activating it leaves Profile unchanged.
        /// </summary>
        private void OnDemoModeActivationChanged(bool enabled)
        {
            if (!enabled)
                Profile = null;
        }

        public void ClearAccountStats()
        {
        }

        /// <summary>
        /// Cancellation, including a timeout, returns an empty list unless throwOnTimeout is set.
        /// Every other exception always returns an empty list, so callers cannot tell "no partners"
        /// from a failed fetch.
        /// </summary>
        public async Task<IEnumerable<AccountPartner>> GetAccountPartners(CancellationToken cancellationToken = default,
            bool throwOnTimeout = false)
        {
            IEnumerable<AccountPartner> consents;
            try
            {
                consents = await DefaultRetryPolicy.ExecuteAsync(ct => CloudLogin.GetGroupedConsentsAsync(ct),
                        cancellationToken)
                    .ConfigureAwait(false);
            }
            catch (OperationCanceledException ex)
            {
                if (throwOnTimeout) throw;
                _logger.LogError(ex, "Getting partner consents has timed out");
                consents = Array.Empty<AccountPartner>();
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Exception trying to get users accepted consents");
                consents = Array.Empty<AccountPartner>();
            }

            return consents;
        }

        /// <summary>
        /// Returns false for a temporary account, a missing profile, no partner matching by Id or
        /// PartnerId, or a failed fetch. It also returns false when any TermsAndConditions consent
        /// is not accepted, or was accepted at a version other than the partner's current one. For
        /// example, a consent accepted at version 2 against partner version 3 gives false.
        /// </summary>
        public async Task<bool> HasAcceptedMandatoryConsents(string partnerId,
            CancellationToken cancellationToken = default)
        {
            if (_settingsService.TemporaryAccount || Profile == null)
                return false;

            var partners = (await GetAccountPartners(cancellationToken).ConfigureAwait(false))
                .Where(ap => ap.Partner.Id == partnerId || ap.Partner.PartnerId == partnerId)
                .ToArray();

            if (!partners.Any())
                return false;

            foreach (var partner in partners)
            foreach (var consent in partner.Consents)
            {
                // Consents without a matching partner definition, and consents whose key does not
                // contain "TermsAndConditions", are skipped and never cause a false result.
                var partnerConsent =
                    partner.Partner.Consents.FirstOrDefault(c => c.Key == consent.Key);
                if (partnerConsent == null)
                    continue;

                if (!consent.Key.Contains("TermsAndConditions"))
                    continue;
                {
                    if (!consent.Accepted)
                        return false;
                    if (consent.AcceptedVersion != partnerConsent.Version)
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Sends every consent concurrently; the returned task faults if any single request fails.
        /// </summary>
        public Task AcceptConsents(IEnumerable<AccountConsent> consents,
            CancellationToken cancellationToken = default)
        {
            return Task.WhenAll(consents.Select(c => AcceptConsent(c, cancellationToken)));
        }

        /// <summary>
        /// Posts the consent's key, its AcceptedVersion and its Accepted flag, retried under
        /// DefaultRetryPolicy. A consent with Accepted false is sent as well, which DenyConsents
        /// relies on.
        /// </summary>
        public Task<AccountConsent> AcceptConsent(AccountConsent consent,
            CancellationToken cancellationToken = default)
        {
            return DefaultRetryPolicy.ExecuteAsync(ct =>
                    CloudLogin.AddConsentAsync(new FacilityConsent
                        {
                            Key = consent.Key,
                            Version = consent.AcceptedVersion
                        },
                        consent.Accepted,
                        ct),
                cancellationToken);
        }
    }
}
