/*
 * Request for the show-full-name-in-tournaments consent: query text from a .graphql file,
 * operation ShowFullNameForTournaments, and show as its only variable.
 */
using System;
using SyvaTro.Api.Range.Abstractions.Authentication;

namespace SyvaTro.Api.Range.Gql.Queries.FriendsConsents
{
    public class FriendsShowFullNameTournamentGQL : BaseRequest
    {
        public FriendsShowFullNameTournamentGQL(bool show, Func<ILogin> loginFunc) : base(loginFunc)
        {
            Query = ReadQuery("friends-show-fullname-tournaments-mutation.graphql");
            OperationName = "ShowFullNameForTournaments";
            Variables = new
            {
                show
            };
        }
    }
}
