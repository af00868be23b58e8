/*
 * Request for the show-picture consent, built in the constructor: query text from a .graphql file,
 * operation ShowPicture, and the show flag as its one variable.
 */
using System;
using SyvaTro.Api.Range.Abstractions.Authentication;

namespace SyvaTro.Api.Range.Gql.Queries.FriendsConsents
{
    public class FriendsShowPictureGQL : BaseRequest
    {
        public FriendsShowPictureGQL(bool show, Func<ILogin> loginFunc) : base(loginFunc)
        {
            Query = ReadQuery("friends-show-picture-mutation.graphql");
            OperationName = "ShowPicture";
            Variables = new
            {
                show
            };
        }
    }
}
