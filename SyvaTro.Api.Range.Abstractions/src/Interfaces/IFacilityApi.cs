/*
 * Declares the facility calls: listing a user's facilities, reading a facility with its
 * installations and simulator bays, creating and updating installations, reading the tournament
 * feed, and managing SignalR subscriptions. Apart from the user lookup, each call takes the
 * Facility it acts on. Every method accepts an optional cancellation token and an API version that
 * defaults to "1.0".
 */
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Models.Facility;
using System.Collections.Generic;

namespace SyvaTro.Api.Range.Abstractions.Interfaces
{
    public interface IFacilityApi
    {
        Task<FacilityResponse> GetUserFacilitiesAsync(string userId, CancellationToken cancellationToken = default, string apiVersion = "1.0");

        Task<Facility> GetFacilityAsync(Facility facility, CancellationToken cancellationToken = default, string apiVersion = "1.0");

        Task<List<Installation>> GetFacilityInstallationsAsync(Facility facility, CancellationToken cancellationToken = default, string apiVersion = "1.0");

        /// <summary>
        /// Creation takes the name, type and installationId as separate strings.
        /// UpdateFacilityInstallationAsync takes a SimulatorInstallation instead. Both return an
        /// Installation.
        /// </summary>
        Task<Installation> CreateFacilityInstallationAsync(Facility facility, string name, string type, string installationId, CancellationToken cancellationToken = default, string apiVersion = "1.0");

        Task<FacilityModel> GetFacilitySimulatorBaysAsync(Facility facility, CancellationToken cancellationToken = default, string apiVersion = "1.0");

        Task<Installation> UpdateFacilityInstallationAsync(Facility facility, SimulatorInstallation simInstallation, CancellationToken cancellationToken = default, string apiVersion = "1.0");

        /// <summary>
        /// This has the same parameters and return type as GetTournamentFeedAsync below. The
        /// attribute turns each call to it into a compiler warning.
        /// </summary>
        [System.Obsolete("Use GetTournamentFeedAsync instead")]
        Task<TournamentsResponse> GetTournamnetFeedAsync(Facility facility, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        Task<TournamentsResponse> GetTournamentFeedAsync(Facility facility, CancellationToken cancellationToken = default, string apiVersion = "1.0");

        /// <summary>
        /// Subscribing and unsubscribing take the same connectionId and facility pair.
        /// SignalRConnections takes only the facility.
        /// </summary>
        Task<SubscribeResponse> SubscribeSignalR(string connectionId, Facility facility, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        Task<SubscribeResponse> UnsubscribeSignalR(string connectionId, Facility facility, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        Task<ConnectionResponse> SignalRConnections(Facility facility, CancellationToken cancellationToken = default, string apiVersion = "1.0");
    }
}
