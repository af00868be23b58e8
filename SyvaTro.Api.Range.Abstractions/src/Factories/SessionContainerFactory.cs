/*
 * Declares a delegate type that creates an ISessionContainer from a Session, an IRangeClient and
 * an ILogin, taken in that order; the client argument is the type RangeClientFactory.Create
 * returns.
 */
using SyvaTro.Api.Range.Abstractions.Authentication;
using SyvaTro.Api.Range.Abstractions.Interfaces;
using SyvaTro.Api.Range.Abstractions.Models.Session;

namespace SyvaTro.Api.Range.Abstractions.Factories
{
    public static class SessionContainerFactory
    {
        public delegate ISessionContainer Create(
            Session session,
            IRangeClient rangeClient,
            ILogin login);
    }
}
