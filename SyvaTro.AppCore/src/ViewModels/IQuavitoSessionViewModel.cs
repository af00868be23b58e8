using System;

namespace SyvaTro.AppCore.ViewModels
{
    /// <summary>
    /// A card of one player's part in a session, as listed by QuavitoHistoricalSessionsDataSource.
    /// </summary>
    public interface IQuavitoSessionViewModel
    {
        Guid SessionId { get; }

        DateTimeOffset SessionCreatedAt { get; }

        int RosterOrder { get; }

        bool DescribesSamePlayerSession(IQuavitoSessionViewModel other);

        void OnLanguageChanged();
    }
}
