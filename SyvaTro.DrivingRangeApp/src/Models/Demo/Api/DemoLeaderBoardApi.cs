/*
 * Serves fixed leaderboard data for demo mode from in-memory values, with no network access.
 * GetLeaderBoardsDefinitions builds two definitions, Bull's Eye and Hit It!, once and caches them
 * in a field. GetLeaderBoardAsync reads that cache to find the activity of the queried definition.
 * It then picks Hit It! or Bull's Eye scores for a fixed eight-player table in which the demo
 * profile's player is second. GetLeaderBoardCombinationsAsync returns two Bull's Eye facility
 * entries dated relative to the current time. Definitions must be fetched before leaderboards for
 * Hit It! scores to appear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models.LeaderBoard;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.Models.Demo.Api
{
    using Player = SyvaTro.Api.Range.Abstractions.Models.LeaderBoard.Player;

    public class DemoLeaderboardApi : ILeaderboardApi
    {
        /// <summary>
        /// Supplies the demo profile whose nickname and subject id fill the second leaderboard row.
        /// </summary>
        private readonly IDemoService _demoService;
        /// <summary>
        /// Null until GetLeaderBoardsDefinitions runs. After that it keeps the same definitions,
        /// with the same random ids, for the life of this instance, so ids handed out earlier still
        /// match in GetLeaderBoardAsync.
        /// </summary>
        private LeaderBoardsDefinitions _definitions;

        public DemoLeaderboardApi(IDemoService demoService)
        {
            _demoService = demoService;
        }

        public Task<LeaderBoardResponse> GetLeaderBoardAsync(LeaderBoardQuery query, ILogin login = null,
            CancellationToken cancellationToken = new CancellationToken(), string apiVersion = "1.0")
        {
            var definitionId = query.DefinitionId;
            // If definitions have not been fetched yet, the null-conditional leaves activityId
            // null, so isHitIt is false and Bull's Eye values are returned. Once they are cached,
            // First throws InvalidOperationException when no definition has the queried id.
            // Otherwise the definition's first activity id is used.
            var activityId = _definitions?.Definitions.First(d => d.Id == definitionId).Definition.ActivityIds.First();
            // Compares revisioned type ids, the same form stored in the definitions. A Hit It!
            // definition yields scores from 3500 to 4550, and anything else yields scores from 190
            // to 280.
            var isHitIt =
                activityId == ActivityTypeId.TypeIdWithRevision(ActivityTypeId.HitIt);
            // Rows are already ordered by Value1 descending. The sixth and seventh players tie,
            // both get Position 6 and label "T6", and the next row skips to 8, as in competition
            // ranking. Every player except the demo profile gets a fresh random id on every call.
            var results = new[]
            {
                new Value
                {
                    Player = new Player {Name = "Michael", Id = Guid.NewGuid().ToString()},
                    Position = 1,
                    PositionLabel = "1",
                    Value1 = isHitIt ? 4550 : 280
                },
                new Value
                {
                    Player = new Player {Name = _demoService.Profile.Nickname, Id = _demoService.Profile.Sub},
                    Position = 2,
                    PositionLabel = "2",
                    Value1 = isHitIt ? 4450 : 270
                },
                new Value
                {
                    Player = new Player {Name = "Justin", Id = Guid.NewGuid().ToString()},
                    Position = 3,
                    PositionLabel = "3",
                    Value1 = isHitIt ? 4000 : 252
                },
                new Value
                {
                    Player = new Player {Name = "Sarah", Id = Guid.NewGuid().ToString()},
                    Position = 4,
                    PositionLabel = "4",
                    Value1 = isHitIt ? 3950 : 231
                },
                new Value
                {
                    Player = new Player {Name = "Michelle", Id = Guid.NewGuid().ToString()},
                    Position = 5,
                    PositionLabel = "5",
                    Value1 = isHitIt ? 3800 : 221
                },
                new Value
                {
                    Player = new Player {Name = "Rory", Id = Guid.NewGuid().ToString()},
                    Position = 6,
                    PositionLabel = "T6",
                    Value1 = isHitIt ? 3600 : 201
                },
                new Value
                {
                    Player = new Player {Name = "Sebastian", Id = Guid.NewGuid().ToString()},
                    Position = 6,
                    PositionLabel = "T6",
                    Value1 = isHitIt ? 3600 : 201
                },
                new Value
                {
                    Player = new Player {Name = "John", Id = Guid.NewGuid().ToString()},
                    Position = 8,
                    PositionLabel = "8",
                    Value1 = isHitIt ? 3500 : 190
                }
            };
            // Me is the second row, the demo profile's own entry. The echoed query states a
            // descending sort on Value1 with Take 20, while the table holds eight rows.
            var response = new LeaderBoardResponse
            {
                Results = results,
                Me = results.Skip(1).First(),
                Query = new LeaderBoardQuery {SortBy = new[] {new SortBy {Value = nameof(Value.Value1), Ascending = false}}, Take = 20}
            };
            return Task.FromResult(response);
        }

        /// <summary>
        /// Both entries use Bull's Eye at different facilities. LastTime is computed at call time,
        /// so the entries always read as one day and seven days ago.
        /// </summary>
        public Task<IEnumerable<LeaderBoardCombination>> GetLeaderBoardCombinationsAsync(ILogin login = null, System.Threading.CancellationToken cancellationToken = new CancellationToken(), string apiVersion = "1.0")
        {
            return Task.FromResult((IEnumerable<LeaderBoardCombination>) new List<LeaderBoardCombination>()
            {
                new LeaderBoardCombination()
                {
                    ActivityType = ActivityTypeId.TypeIdWithRevision(ActivityTypeId.BullsEye),
                    Facility = new LeaderBoardFacility()
                    {
                        Id = "1",
                        Name = "Dallas National"
                    },
                    LastTime = DateTimeOffset.UtcNow.AddDays(-1),
                },
                new LeaderBoardCombination()
                {
                    ActivityType = ActivityTypeId.TypeIdWithRevision(ActivityTypeId.BullsEye),
                    Facility = new LeaderBoardFacility()
                    {
                        Id = "2",
                        Name = "St. Andrews"
                    },
                    LastTime = DateTimeOffset.UtcNow.AddDays(-7),
                }


            });
        }

        public Task<LeaderBoardsDefinitions> GetLeaderBoardsDefinitions(System.Threading.CancellationToken cancellationToken = new CancellationToken(), string apiVersion = "1.0")
        {
            if (_definitions == null)
            {
                // Built only on the first call. Each definition includes anonymous players and
                // takes 25 entries from the start.
                _definitions = new LeaderBoardsDefinitions
                {
                    Definitions = new List<LeaderBoardDefinition>
                    {
                        new LeaderBoardDefinition
                        {
                            // Each definition gets a random id. Because the result is cached,
                            // callers see stable ids after the first call.
                            Id = Guid.NewGuid().ToString(),
                            Name = "Bull's Eye",
                            Definition = new Definition
                            {
                                ActivityIds = new []{ActivityTypeId.TypeIdWithRevision(ActivityTypeId.BullsEye)},
                                IncludeAnonymous = true,
                                Skip = 0,
                                Take = 25
                            },
                        },
                        new LeaderBoardDefinition
                        {
                            Id = Guid.NewGuid().ToString(),
                            Name = "Hit It!",
                            Definition = new Definition
                            {
                                ActivityIds = new []{ActivityTypeId.TypeIdWithRevision(ActivityTypeId.HitIt)},
                                IncludeAnonymous = true,
                                Skip = 0,
                                Take = 25
                            },
                        }
                    }.ToArray()
                };
            }

            return Task.FromResult(_definitions);
        }
    }
}
