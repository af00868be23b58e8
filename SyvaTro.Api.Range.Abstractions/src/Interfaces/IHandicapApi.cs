/*
 * Declares handicap reads, either as a full HandicapRecord or as a single double. Neither call
 * takes a player id or a login.
 */
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Models.Handicap;

namespace SyvaTro.Api.Range.Abstractions.Interfaces
{
    public interface IHandicapApi
    {
        public Task<HandicapRecord> GetHandicapRecord(CancellationToken cancellationToken = default, string apiVersion = "1.0");
        public Task<double> GetHandicap(CancellationToken cancellationToken = default, string apiVersion = "1.0");

    }
}
