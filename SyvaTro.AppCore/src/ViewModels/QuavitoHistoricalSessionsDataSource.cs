/*
 * Keeps a flat, sorted list of session cards for binding, where one session may be spread over
 * several cards. Every change to the backing DataStore in this class happens under DataStoreLock,
 * and views read it only through the FlatData read-only wrapper. Bulk loads go through
 * ReloadSessions, which sorts newest first. Single-session updates go through
 * RegenerateCardsForSession, which replaces, removes and appends that session's cards, and
 * rebuilds and re-sorts the list only when cards are added.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using MvvmCross.ViewModels;
using SyvaTro.AppCore.Extensions.Collections;

namespace SyvaTro.AppCore.ViewModels
{
    public class QuavitoHistoricalSessionsDataSource<TSessionCard> : MvxViewModel where TSessionCard : class, IQuavitoSessionViewModel
    {
        /// <summary>
        /// Guards every read and write of DataStore in this class, including the nested call from
        /// RegenerateCardsForSession into RefreshDataSource.
        /// </summary>
        protected readonly object DataStoreLock;
        protected readonly TMObservableCollection<TSessionCard> DataStore;

        public QuavitoHistoricalSessionsDataSource()
        {
            DataStoreLock = new object();
            DataStore = new TMObservableCollection<TSessionCard>();
            // FlatData wraps the same collection, so it follows DataStore's changes without being
            // a copy.
            FlatData = new ReadOnlyObservableCollection<TSessionCard>(DataStore);
        }

        public ReadOnlyObservableCollection<TSessionCard> FlatData { get; }

        /// <summary>
        /// Appends cards in the given order without sorting, unlike ReloadSessions.
        /// </summary>
        public void AddRange(IEnumerable<TSessionCard> cards)
        {
            lock (DataStoreLock)
            {
                DataStore.AddRange(cards);
            }
        }

        public void Clear()
        {
            lock (DataStoreLock)
            {
                DataStore.Clear();
            }
        }

        public virtual void RegenerateCardsForSession(Guid refreshedSessionId, IEnumerable<TSessionCard> updatedSessionCards)
        {
            // updatedSessionCards are all cards representing an updated session. A single session
            // may be described by one or several cards.

            if (refreshedSessionId == default) throw new ArgumentException("refreshedSessionId");

            // Materialised once so matched cards can be taken out of it; whatever is left
            // afterwards are cards with no existing counterpart.
            var updatedSessionCardsList = updatedSessionCards.ToList();

            // An empty update list passes this check, and then every current card of the session
            // is removed.
            if (updatedSessionCardsList.Any(card => card.SessionId != refreshedSessionId)) throw new ArgumentException("Expected a list of session cards for the same session");

            lock (DataStoreLock)
            {
                // Snapshot of the session's current cards; each one is either replaced by its
                // matching update or removed.
                var currentCardsForSession = DataStore.Where(card => card.SessionId == refreshedSessionId).ToList();
                var updatedCardsForRemoval = new List<TSessionCard>();
                var newCardsForAddition = new List<TSessionCard>();
                var updatedCardsForReplacement = new List<(int index, TSessionCard card)>();
                foreach (var existingCard in currentCardsForSession)
                {
                    // Matching is decided by DescribesSamePlayerSession; SingleOrDefault throws
                    // InvalidOperationException if two updated cards match one existing card.
                    var replacementCard = updatedSessionCardsList.SingleOrDefault(card => card.DescribesSamePlayerSession(existingCard));
                    if (replacementCard == null)
                    {
                        updatedCardsForRemoval.Add(existingCard);
                        continue;
                    }

                    // Consuming the match leaves only unmatched updates in the list, and those
                    // later count as new cards.
                    updatedSessionCardsList.Remove(replacementCard);
                    // Looks up the existing card, so the replacement takes over its position.
                    var indexInDataStore = DataStore.IndexOf(existingCard);
                    if (indexInDataStore < 0)
                    {
                        newCardsForAddition.Add(replacementCard);
                    }
                    else
                    {
                        updatedCardsForReplacement.Add((indexInDataStore, replacementCard));
                    }
                }

                // Example: the store holds A1 and A2 of this session plus B, and the update holds
                // A1' and A3. A1' takes A1's index, A2 is marked for removal and A3 is left over,
                // so this is true and a rebuilt, re-sorted list replaces the store. With only A1'
                // in the update nothing is added, and the else branch edits the store in place.
                var hasChangedCards = newCardsForAddition.Any() || updatedSessionCardsList.Any();
                if (hasChangedCards)
                {
                    void RemoveCards(ICollection<TSessionCard> collection, List<TSessionCard> cards) => cards.ForEach(card => collection.Remove(card));

                    static void ReplaceManyAtIndex(IList<TSessionCard> collection, List<(int index, TSessionCard card)> cards) => cards.ForEach(item => collection[item.index] = item.card);

                    // All edits go to a copy, so DataStore is swapped in a single ReplaceWith call
                    // after the edits and the sort.
                    var copyOfFlatData = DataStore.ToList();
                    // Replacements run before removals so the stored indices still match the
                    // copy's positions.
                    ReplaceManyAtIndex(copyOfFlatData, updatedCardsForReplacement);
                    RemoveCards(copyOfFlatData, updatedCardsForRemoval); // remove old cards
                    // Union also drops a card that appears in both lists.
                    copyOfFlatData.AddRange(newCardsForAddition.Union(updatedSessionCardsList)); // and add in new cards

                    // The caller already holds DataStoreLock, so lockAccess stays false.
                    RefreshDataSource(copyOfFlatData);
                }
                else
                {
                    void ReplaceManyAtIndex(IList<TSessionCard> collection, List<(int index, TSessionCard card)> cards) => cards.ForEach(item => collection[item.index] = item.card);
                    // Same order as the copy branch: indexed replacements first, then removals,
                    // which shift later indices.
                    ReplaceManyAtIndex(DataStore, updatedCardsForReplacement);

                    void RemoveCards(ICollection<TSessionCard> collection, List<TSessionCard> cards) => cards.ForEach(card => collection.Remove(card));
                    RemoveCards(DataStore, updatedCardsForRemoval);
                }
            }
        }

        /// <summary>
        /// A null argument empties the store; otherwise the cards are sorted and then replace the
        /// contents under the lock.
        /// </summary>
        public virtual void ReloadSessions(IEnumerable<TSessionCard> sessions = null)
        {
            RefreshDataSource(sessions?.ToList() ?? new List<TSessionCard>(), lockAccess: true);
        }

        /// <summary>
        /// Forwards the language change to each card under the lock, so the set being walked cannot
        /// change meanwhile.
        /// </summary>
        public virtual void OnLanguageChanged()
        {
            lock (DataStoreLock)
            {
                foreach (var sessionCard in DataStore)
                {
                    sessionCard.OnLanguageChanged();
                }
            }
        }

        /// <summary>
        /// lockAccess lets callers that already hold DataStoreLock skip taking it again.
        /// </summary>
        protected virtual void RefreshDataSource(IList<TSessionCard> copyOfFlatData, bool lockAccess = false)
        {
            void Impl()
            {
                DataStore.ReplaceWith(OrderFlatData(copyOfFlatData));
            }

            if (lockAccess)
            {
                lock (DataStoreLock)
                {
                    Impl();
                }
                return;
            }

            Impl();
        }

        /// <summary>
        /// Sorts by SessionCreatedAt, newest first, then by ascending RosterOrder; for example, two
        /// cards of one session with RosterOrder 2 and 1 are listed 1 then 2, after any card with a
        /// later SessionCreatedAt.
        /// </summary>
        protected virtual IList<TSessionCard> OrderFlatData(IList<TSessionCard> flatData) => flatData.OrderByDescending(s => s.SessionCreatedAt).ThenBy(x => x.RosterOrder).ToList();
    }
}
