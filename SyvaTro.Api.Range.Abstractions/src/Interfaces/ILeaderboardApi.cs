/*
 * Declares the leaderboard reads: a board for a LeaderBoardQuery, the available combinations, and
 * the board definitions.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Models.LeaderBoard;
using ILogin = SyvaTro.Api.Range.Abstractions.Authentication.ILogin;

namespace SyvaTro.Api.Range.Abstractions.Interfaces
{
    public interface ILeaderboardApi
    {
        Task<LeaderBoardResponse> GetLeaderBoardAsync(LeaderBoardQuery query, ILogin login = null, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        Task<IEnumerable<LeaderBoardCombination>> GetLeaderBoardCombinationsAsync(ILogin login = null, CancellationToken cancellationToken = default, string apiVersion = "1.0");
        /// <summary>
        /// Unlike the other two reads, the definitions call takes no ILogin.
        /// </summary>
        public Task<LeaderBoardsDefinitions> GetLeaderBoardsDefinitions(CancellationToken cancellationToken = default, string apiVersion = "1.0");

    }
}
