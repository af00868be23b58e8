/*
 * Base view model that owns event subscription tokens with two lifetimes. Tokens in EventTokens
 * are disposed when the view disappears, unless AutoUnsubscribeEvents is turned off, while
 * LonglifeEventTokens are kept until Dispose. ViewAppearing runs ViewAppearingInitially once per
 * instance, on the first appearance. TacViewModel is an empty obsolete alias of it.
 */
using System;
using System.Collections.Generic;
using MvvmCross.ViewModels;
using SyvaTro.AppCore.Models.EventService;

namespace SyvaTro.AppCore.ViewModels
{
    [Obsolete("TacViewModel is deprecated, please use QuavitoViewModel")]
    public class TacViewModel : QuavitoViewModel
    {

    }

    public class QuavitoViewModel : MvxViewModel, IDisposable
    {
        private bool _isInitialized;

        /// <summary>
        /// Set this to <value>false</value> if you wish to manually unsubscribe events on ViewDisappeared event
        /// </summary>
        public virtual bool AutoUnsubscribeEvents { get; set; } = true;
        public bool RemoveViewFromNavigatonStackAfterHide { get; protected set; }

        protected List<TacSubscriptionToken> EventTokens { get; }
        protected List<TacSubscriptionToken> LonglifeEventTokens { get; }

        public QuavitoViewModel()
        {
            EventTokens = new List<TacSubscriptionToken>();
            LonglifeEventTokens = new List<TacSubscriptionToken>();
        }
        /// <summary>
        /// The finalizer passes false, so it releases no tokens; only an explicit Dispose does.
        /// </summary>
        ~QuavitoViewModel() => Dispose(false);

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeEvents();
                DisposeLonglifeEvents();
            }
        }
        /// <summary>
        /// Null entries are skipped and the list is cleared, so a second call finds nothing left to
        /// dispose.
        /// </summary>
        protected void DisposeEvents()
        {
            foreach (var eventToken in EventTokens)
            {
                if (eventToken != null)
                    eventToken.Dispose();
            }
            EventTokens.Clear();
        }

        protected void DisposeLonglifeEvents()
        {
            foreach (var eventToken in LonglifeEventTokens)
            {
                if (eventToken != null)
                    eventToken.Dispose();
            }
            LonglifeEventTokens.Clear();
        }

        public override void ViewDisappeared()
        {
            base.ViewDisappeared();
            // Only the short-lived tokens are released here; long-lived ones survive repeated
            // appear and disappear cycles.
            if (AutoUnsubscribeEvents)
                DisposeEvents();
        }

        #region Overrides of MvxViewModel

        /// <inheritdoc />
        public override void ViewAppearing()
        {
            base.ViewAppearing();
            // _isInitialized is never reset, so a view that reappears after ViewDisappeared does
            // not run the initial hook again.
            if (!_isInitialized)
            {
                _isInitialized = true;
                ViewAppearingInitially();
            }
        }

        public virtual void ViewAppearingInitially()
        {

        }

        #endregion
    }
}
