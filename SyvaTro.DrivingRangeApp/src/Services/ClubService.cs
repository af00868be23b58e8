/*
 * Assigns each club a display color from its position in a list of clubs in use, and translates
 * club names through a resource table. The list starts empty. It grows on each club-changed event,
 * and a strokes-reloaded event replaces it with the distinct clubs from the stroke list. Both
 * handlers run on a background thread, and SetUsedClubs can replace the list directly.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using SyvaTro.Api.Range.Abstractions.Models;
using SyvaTro.AppCore.Models.EventService;
using SyvaTro.AppCore.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Models.Events.Clubs;
using SyvaTro.DrivingRangeApp.Models.Events.Strokes;
using SyvaTro.DrivingRangeApp.Models.Strokes;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.Services.Interfaces;

namespace SyvaTro.DrivingRangeApp.Services
{
    public class ClubService : IClubService
    {
        #region Fields

        /// <summary>
        /// Holds the tokens returned by the two event subscriptions made in the constructor.
        /// </summary>
        readonly List<TacSubscriptionToken> _eventTokens = new List<TacSubscriptionToken>();
        readonly IStrokeService _strokeService;
        /// <summary>
        /// Nine fixed colors, indexed by a club's position in _usedClubs.
        /// </summary>
        internal readonly List<Color> _clubColors;
        internal List<Club> _usedClubs;
        readonly ISessionService _sessionService;
        #endregion

        #region Properties

        public Club CurrentSelectedClub
        {
            get
            {
                return _sessionService.Club;
            }
        }

        #endregion

        #region Constructors

        public void SetUsedClubs(List<Club> clubs)
        {
            _usedClubs = clubs;
        }
        public ClubService(IQuavitoEventService eventService, ISessionService sessionService, IStrokeService strokeService)
        {
            _sessionService = sessionService;
            _strokeService = strokeService;

            // Both handlers change _usedClubs on a background thread.
            _eventTokens.Add(eventService.GetEvent<ClubChangedEvent>().Subscribe(OnClubChangedEvent, ThreadOption.BackgroundThread));
            _eventTokens.Add(eventService.GetEvent<StrokesReloadedEvent>().Subscribe(OnStrokesReloaded, ThreadOption.BackgroundThread));
            
            _usedClubs = new List<Club>();
            
            _clubColors = new List<Color>
            {
                Color.FromArgb(255, 45, 85),
                Color.FromArgb(156, 39, 176),
                Color.FromArgb(251, 166, 40),
                Color.FromArgb(0, 150, 136),
                Color.FromArgb(90, 200, 250),
                Color.FromArgb(148, 98, 80),
                Color.FromArgb(96, 125, 139),
                Color.FromArgb(76, 175, 80),
                Color.FromArgb(88, 86, 214),
            };
        }

        private void OnStrokesReloaded()
        {
            // A null or empty stroke list leaves the previous used clubs in place.
            if (_strokeService.ListOfStrokes != null && _strokeService.ListOfStrokes.Count > 0)
            {
                var usedClubs = _strokeService.ListOfStrokes.Select(x => x.Club).Distinct();
                _usedClubs = usedClubs.ToList();
            }
        }

        /// <summary>
        /// Returns the index of the first club whose non-blank short name equals the given one
        /// under an ordinal, case-sensitive comparison. It returns -1 when either argument is null,
        /// the short name is blank or nothing matches.
        /// </summary>
        private static int ClubPositionByShortName(Club club, IReadOnlyList<Club> clubs)
        {
            if (club != null && clubs != null)
            {
                if (!string.IsNullOrWhiteSpace(club.ShortName))
                {
                    for (var i = 0; i < clubs.Count; i++)
                    {
                        if (!string.IsNullOrWhiteSpace(clubs[i]?.ShortName) && clubs[i].ShortName == club.ShortName)
                        {
                            return i;
                        }
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Returns an empty Color for a null club, a blank short name or a club not found in
        /// _usedClubs. Otherwise it returns the color at the club's first matching position.
        /// </summary>
        public Color GetColor(Club club)
        {
            if (club == null)
                return new Color();

            if (string.IsNullOrWhiteSpace(club.ShortName))
            {
                return new Color();
            }
            
            var sortedPosition = ClubPositionByShortName(club, _usedClubs);
            if (sortedPosition == -1)
                return new Color();

            // Wraps around only once more clubs are in use than there are colors. For example,
            // with 11 used clubs, index 10 gives 10 % 9 = 1, the second color. With nine or fewer,
            // the index is used directly.
            if (_usedClubs.Count > _clubColors.Count)
            {
                return _clubColors[sortedPosition % _clubColors.Count];
            }
            
            return _clubColors[sortedPosition];
        }

        #endregion

        #region Methods

        /// <summary>
        /// Appends without a duplicate check. Lookups take the first match, so a repeated club
        /// keeps its color, but the repeat still counts toward the length that decides wrapping.
        /// </summary>
        void OnClubChangedEvent(Club club)
        {
            _usedClubs.Add(club);
        }

        /// <summary>
        /// Uses the text as a key into ClubNames. Null or empty input, and keys with no translation
        /// or an empty one, come back unchanged.
        /// </summary>
        public string TranslateClub(string clubNameOrShotName)
        {
            if (string.IsNullOrEmpty(clubNameOrShotName))
                return clubNameOrShotName;

            var translation = ClubNames.ResourceManager.GetString(clubNameOrShotName);
            return string.IsNullOrEmpty(translation) ? clubNameOrShotName : translation;
        }

        /// <summary>
        /// Translates both names in place on the given club and returns that same instance.
        /// </summary>
        public Club TranslateClub(Club club)
        {
            club.Name = TranslateClub(club.Name);
            club.ShortName = TranslateClub(club.ShortName);
            return club;
        }

        #endregion
    }
}
