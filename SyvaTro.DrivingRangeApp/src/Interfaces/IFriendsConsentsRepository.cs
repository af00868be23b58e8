/*
 * Describes access to the player's friends-related consents. For each consent there is a getter
 * that returns a value directly and a void Update method that takes a new value. Most consents
 * also have a Modify method, which takes a cancellation token and returns an observable result.
 * UpdateConsentsValues takes a whole FriendsConsents set in one call.
 */
using System;
using System.Threading;
using SyvaTro.Api.Range.Gql.Models;

namespace SyvaTro.DrivingRangeApp.Interfaces
{
    public interface IFriendsConsentsRepository
    {
        bool GetShowFullNameFriendsConsent();
        bool GetShowFullNameTournamentsConsent();
        bool GetShowEmailConsent();
        bool GetShowPictureConsent();
        bool GetSharePlayedRoundsConsent();
        /// <summary>
        /// Profile search consent is an AllowProfileSearch value rather than a bool, unlike the
        /// other consents.
        /// </summary>
        AllowProfileSearch GetProfileSearchConsent();
        void UpdateShowFullNameFriendsConsent(bool showName);
        void UpdateShowFullNameTournamentsConsent(bool showName);
        void UpdateShowEmailConsent(bool showEmail);
        void UpdateShowPictureConsent(bool showPicture);
        void UpdateSharePlayedRoundsConsent(bool sharePlayedRounds);
        void UpdateProfileSearchConsent(AllowProfileSearch searchConsent);
        void UpdateConsentsValues(FriendsConsents consents);
        IObservable<bool> ModifyShowFullNameFriendsConsent(bool showName, CancellationToken cancellationToken);
        IObservable<bool> ModifyShowFullNameTournamentsConsent(bool showName, CancellationToken cancellationToken);
        IObservable<bool> ModifyShowEmailConsent(bool showEmail, CancellationToken cancellationToken);
        IObservable<bool> ModifySharePlayedRoundsConsent(bool sharePlayedRounds, CancellationToken cancellationToken);
        IObservable<bool> ModifyShowPictureConsent(bool showPicture, CancellationToken cancellationToken);

        /// <summary>
        /// Unlike the other Modify methods, this one emits an AllowSearchConsents result instead of
        /// a bool.
        /// </summary>
        IObservable<AllowSearchConsents> ModifySearchConsent(AllowProfileSearch searchConsent,
            CancellationToken cancellationToken);
    }
}
