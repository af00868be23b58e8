/*
 * Runs games on a bay. It holds the templates, the current game and its score events. It creates a
 * game from a template or an existing game, then starts or resumes it, manages players through
 * guests, invites, turn order, skipping, removal, colours and names, and moves the game to another
 * bay. It also leaves or ends the game.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Drawing;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.DrivingRangeApp.Models.Events;
using SyvaTro.DrivingRangeApp.Models.Events.Game;
using SyvaTro.DrivingRangeApp.Models.Games;

namespace SyvaTro.DrivingRangeApp.Services.Interfaces
{
    public interface IGameService
    {
        List<IGameTemplate> GameTemplates { get; }
        Game CurrentGame { get; set; }
        List<PlayerScoreUpdatedEventArgs> PlayerScoreUpdatedEvents { get; }
        Task<Game> CreateGame(Bay bay, IGameTemplate template, Color defaultPlayerColor, CancellationToken cancellationToken = default);
        /// <summary>
        /// Same as the Color overload, but the default player colour is a packed ARGB int.
        /// </summary>
        Task<Game> CreateGame(Bay bay, IGameTemplate template, int defaultPlayerColorArgb, CancellationToken cancellationToken = default);
        Task CreateGame(Game existingGame, CancellationToken cancellationToken = default);
        Task StartGame();
        void AddGuestPlayer(string nickName, Color color);
        void AddGuestPlayer(string nickName, int playerColorArgb);
        Task InvitePlayer(string playerId);
        void NextPlayer();
        /// <summary>
        /// SkipType sets how far the skip reaches: not at all, once, for a round or indefinitely.
        /// </summary>
        void SkipPlayer(string playerId, SkipType skipType);
        Task ResumeGame(string gameId);
        Task DeletePlayer(string playerId);
        Task ChangeBay(Bay bay, CancellationToken cancellationToken = default);
        void UpdatePlayerColor(Game game, string playerId, Color color);
        Task LeaveGame();
        Task EndGame();
        void UpdatePlayerName(Game game, string playerId, string name);
        Game GetOrCreateGame(string id, IGameTemplate template);
    }
}
