using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Data;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Account;
using SyvaTro.Api.Range.Abstractions.Models.Activity;
using SyvaTro.Api.Range.Abstractions.Models.Session;
using SyvaTro.DrivingRangeApp.Models;
using SyvaTro.DrivingRangeApp.Models.Activity;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using SettingsProfile = SyvaTro.DrivingRangeApp.Models.Settings.SettingsProfile;

namespace SyvaTro.DrivingRangeApp.Services.Interfaces
{
    /// <summary>
    /// State and control of the active session: bay, club, target, strokes and guest players.
    /// </summary>
    public interface ISessionService
    {
        /// <summary>
        /// The only writable member here; bay, club and target change through their own methods so
        /// that a connected bay is updated too.
        /// </summary>
        SessionType CurrentSessionType { get; set; }

        Bay Bay { get; }

        Club Club { get; }

        /// <summary>
        /// Returns the currently selected target.
        /// Use SetTarget to change
        /// </summary>
        Target Target { get; }

        Api.Range.Abstractions.Models.Activity.Activity CurrentActivity { get; }

        ISessionContainer CurrentSession { get; }

        /// <summary>
        /// Guest players share the bay under the same activity as the main session, each with its
        /// own container.
        /// </summary>
        List<ISessionContainer> GuestSessions { get; }

        /// <summary>
        /// Logic used to check if app is in the background or not. Based on the Event handler.
        /// </summary>
        bool IsAppRunningInTheBackground { get; }

        Task TryResumeSession(ISiteService siteService, CancellationToken cancellationToken = default);

        /// <summary>
        /// Sets up the session first and then tries to resume an earlier one; TryResumeSession only
        /// does the second step.
        /// </summary>
        Task SetupSessionAndTryResume(ISiteService siteService, CancellationToken cancellationToken = default);

        /// <summary>
        /// Disconnects by default without ending the session, so it can be resumed later.
        /// </summary>
        Task Disconnect(bool endSession = false);

        /// <summary>
        /// Change target for session service and on bay if bay is connected
        /// </summary>
        /// <param name="target"></param>
        Task SetTarget(Target target, CancellationToken cancellationToken = default);

        /// <summary>
        /// On success the current club is changed, and models in GUI should update
        /// On failure nothing changes, and you get an exception in the callback.
        /// </summary>
        /// <param name="club"></param>
        Task<Exception> TrySetClub(Api.Range.Abstractions.Models.Club club, CancellationToken cancellationToken = default);

        Task DeleteShot(StrokeWrapper stroke, CancellationToken cancellationToken = default);

        Task<List<Stroke>> DownloadStrokes(Api.Range.Abstractions.Models.Activity.Activity activity, CancellationToken cancellationToken = default);

        /// <summary>
        /// Fixed bays pass the Bay object; dynamic bays are addressed by id only.
        /// </summary>
        Task StartFixedBayActivity(Bay bay, string activityKind, string activityType, Target target = default, CancellationToken cancellationToken = default);

        Task StartDynamicBayActivity(string bayId, string activityKind, string activityType, Target target = default, CancellationToken cancellationToken = default);

        /// <summary>
        /// The callback receives two strings and returns a bool, which the implementation can use
        /// to decide how to proceed.
        /// </summary>
        Task<ISessionContainer> CreateGuestSessionAsync(string activityId, string nickName, Func<string, string, bool> action);

        Task SetLoggedInPlayerAsActiveOnCurrentBay(CancellationToken cancellationToken = default);

        Task ChangeCurrentPlayerOnBay(string playerId, CancellationToken cancellationToken = default);

        Task<Api.Range.Abstractions.Models.Activity.Activity> CreateActivity(string activityKind, string activityType, CancellationToken cancellationToken = default);

        Task SetCurrentBay(Bay bay);

        Task ResumeGuestSessions(string activityId);

        Task EndActivity(CancellationToken cancellationToken = default);

        Task EndSession(CancellationToken cancellationToken = default);

        /// <summary>
        /// Pair every subscribe with UnsubscribeFromDynamicBayLaunchMeasurements so launch data
        /// stops arriving when it is no longer needed.
        /// </summary>
        Task SubscribeToDynamicBayLaunchMeasurements(CancellationToken cancellationToken = default);

        Task UnsubscribeFromDynamicBayLaunchMeasurements(CancellationToken cancellationToken = default);

        Task SendActivityData(ActivityDataMessage message, CancellationToken cancellationToken = default);

        /// <summary>
        /// With throwOnError false a send failure is not thrown to the caller; set it true to get
        /// the exception.
        /// </summary>
        Task SendActivityMessage(string activityId, string type, object message, string correlationId = null, bool throwOnError= false, CancellationToken cancellationToken = default);

        /// <summary>
        /// Pair with StopListeningStrokes so stroke events stop when the view no longer needs them.
        /// </summary>
        void StartListeningStrokes();

        void StopListeningStrokes();

        /// <summary>
        /// End the current session if another session on the same account has been set to Active in the last two minutes.
        /// </summary>
        Task<bool> EndSessionOnOtherDevicesIfNeeded(Session session, ILogin login, bool disconnect = true, bool showLoading = false);

        List<Target> OrderedTargets { get; }

        /// <summary>
        /// Resolves a display title from a target id.
        /// </summary>
        string GetTitleForTarget(string targetId);

        bool IsOutOfBoundsShowing { get; set; }

        /// <summary>
        /// End session stubb if running in vg-range
        /// </summary>
        void VGEndSession();
    }
}
