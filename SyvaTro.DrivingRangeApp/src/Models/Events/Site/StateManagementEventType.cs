/*
 * Names the kinds of change carried in StateManagementEventArgs.Type: session, activity, bay, site
 * connection, stroke and score events.
 */
namespace SyvaTro.DrivingRangeApp.Models.Events.Site
{
    public enum StateManagementEventType
    {
        SessionInitialized,
        SessionEnded,
        ActivityStarted,
        ActivityEnded,
        ActivityExpiring,
        BayChanged,
        SiteDisconnecting,
        SiteDisconnected,
        StrokeLaunch,
        StrokeFinal,
        StrokeDeleted,
        StrokesReloaded,
        PlayerScoreUpdated
    }
}
