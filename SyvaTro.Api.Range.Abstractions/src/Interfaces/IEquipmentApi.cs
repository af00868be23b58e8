/*
 * Declares the club bag calls: reading a bag as paginated items or as clubs, and fetching,
 * creating, updating and deleting a single club.
 */
using Newtonsoft.Json.Linq;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.Api.Range.Abstractions.Models.Equipment;

namespace SyvaTro.Api.Range.Abstractions.Interfaces
{
    /// <summary>
    /// Club bag contract. When playerId is left null, the logged-in player's bag is read.
    /// </summary>
    public interface IEquipmentApi
    {
        /// <summary>
        /// Bag items carry their payload as a raw JObject, while GetMyBagClubs returns typed
        /// MyBagClub entries. Both come wrapped in a PaginatedResponse.
        /// </summary>
        public Task<PaginatedResponse<MyBagItem<JObject>>> GetMyBag(string playerId = null, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        public Task<PaginatedResponse<MyBagClub>> GetMyBagClubs(string playerId = null, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        public Task<MyBagClub> GetClub(string clubId, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        /// <summary>
        /// CreateClub builds a club from separate fields. UpdateClub instead takes a whole
        /// MyBagClub. Both return a MyBagClub.
        /// </summary>
        public Task<MyBagClub> CreateClub(string displayName, string clubHeadType, bool isRetired, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        public Task<MyBagClub> UpdateClub(MyBagClub club, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        /// <summary>
        /// Deletion is by club id and returns no value.
        /// </summary>
        public Task DeleteClub(string clubId, CancellationToken cancellationToken = default, string apiVersion = "1.0");
    }
}
