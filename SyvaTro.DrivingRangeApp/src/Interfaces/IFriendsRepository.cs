/*
 * Describes friend list loading, adding, searching, friendship requests and friend refresh
 * notifications. Most calls return observables.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Subjects;
using System.Threading;
using SyvaTro.Api.Range.Gql.Models;
using SyvaTro.Api.Range.Gql.Queries.Friends;
using SyvaTro.DrivingRangeApp.Models.Friends;

namespace SyvaTro.DrivingRangeApp.Interfaces
{
    public interface IFriendsRepository
    {
        IObservable<FriendsSection[]> GetAllFriends(CancellationToken cancellationToken);
        
        IObservable<Friendship> AddFriend(string friendId, CancellationToken cancellationToken);

        /// <summary>
        /// Search cancellation is signalled through an observable of Unit instead of a
        /// CancellationToken.
        /// </summary>
        IObservable<IEnumerable<Friend>> SearchFriends(string searchTerm, IObservable<Unit> cancelRequested);

        IObservable<FriendsStatus> RequestFriendship(string friendshipId,
            FriendshipRequestType requestType, CancellationToken cancellationToken);

        void RefreshFriend(Friend friend);

        /// <summary>
        /// Returns a subject, which lets callers both push friends into it and subscribe to it.
        /// </summary>
        ISubject<Friend> GetRefreshFriendSubject();
    }
}
