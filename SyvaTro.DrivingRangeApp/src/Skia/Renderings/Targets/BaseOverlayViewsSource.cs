/*
 * Keeps platform overlay views in step with a collection of OverlayViewModel items. Setting
 * ItemsSource rebuilds every view, and for observable collections it subscribes weakly: later adds
 * and removes update only the affected views, while other changes trigger a full reload. Each
 * item's position, hidden, selected and highlight events are handled on the main thread and routed
 * to its view through RelativePositions, which maps every live item to its view. Subclasses supply
 * native view creation, adding, removing, hiding, selecting and positioning, and this base keeps
 * at most one item selected and restores that selection by id across reloads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.WeakSubscription;
using SyvaTro.DrivingRangeApp.Skia.Overlays.OverlayViews;

namespace SyvaTro.DrivingRangeApp.Skia.Renderings.Targets
{
    public abstract class BaseOverlayViewsSource<TView> : IDisposable where TView : IDisposable
    {
        private string _debugName;
        protected BaseOverlayViewsSource(string debugName)
        {
            // Appending the hash code tells instances with the same debug name apart.
            _debugName = debugName + $" [{GetHashCode()}]";
        }

        /// <summary>
        /// When true, assigning the same collection again still unsubscribes, resubscribes and
        /// reloads.
        /// </summary>
        public bool ReloadOnAllItemsSourceSets { get; set; } = false;

        private IEnumerable _itemsSource;

        public virtual IEnumerable ItemsSource
        {
            get => _itemsSource;
            set
            {
                if (_itemsSource == value && !ReloadOnAllItemsSourceSets)
                    return;

                // The previous collection's subscription is dropped before switching, so that
                // collection's changes no longer reach this source.
                if (_subscription != null)
                {
                    _subscription.Dispose();
                    _subscription = null;
                }

                _itemsSource = value;
                if (_itemsSource is INotifyCollectionChanged notifyCollection)
                {
                    // A weak subscription does not keep this source alive through the collection's
                    // event.
                    _subscription = notifyCollection.WeakSubscribe(CollectionChangedOnCollectionChanged);
                }

                ReloadData();
            }
        }

        /// <summary>
        /// Resolved from the MvvmCross IoC container on each access.
        /// </summary>
        protected IMvxMainThreadAsyncDispatcher Dispatcher => Mvx.IoCProvider.Resolve<IMvxMainThreadAsyncDispatcher>();

        protected void InvokeOnMainThread(Action action)
        {
            Dispatcher?.ExecuteOnMainThreadAsync(action, true);
        }

        public class ViewWithRelativePosition
        {
            public TView View { get; set; }
            public OverlayViewFrame RelativeFrame { get; set; }
        }

        protected Dictionary<OverlayViewModel, ViewWithRelativePosition> RelativePositions = new Dictionary<OverlayViewModel, ViewWithRelativePosition>();
        protected virtual void CollectionChangedOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            // Any exception raised while applying a change is swallowed.
            try
            {
                // Adds and removes are applied item by item. Replace, Move and Reset fall through
                // to a full reload.
                if (args.Action == NotifyCollectionChangedAction.Add)
                {
                    IEnumerable<OverlayViewModel> newItems = args.NewItems.OfType<OverlayViewModel>();
                    AddItems(newItems, null);
                    Invalidate();
                }
                else if (args.Action == NotifyCollectionChangedAction.Remove)
                {
                    IEnumerable<OverlayViewModel> oldItems = args.OldItems.OfType<OverlayViewModel>();
                    RemoveItems(oldItems);
                    foreach (var oldItem in oldItems)
                        RelativePositions?.Remove(oldItem);
                    Invalidate();
                }
                else
                {
                    ReloadData();
                }
            }
            catch (Exception)
            {
            }
        }

        private void AddItems(IEnumerable<OverlayViewModel> items, string lastSelectedId)
        {
            // Without an id, the currently selected item's id is used, so an add keeps the current
            // selection.
            if (string.IsNullOrEmpty(lastSelectedId))
            {
                lastSelectedId = _currentSelectedTarget?.Id;
            }

            foreach (var item in items)
           {
                // CreateOverlayTargetView registers the item and selects it if the model is
                // already selected. Otherwise the id match below selects it.
                var view = CreateOverlayTargetView(item);
                Add(view);

                if (lastSelectedId != null && item.Id == lastSelectedId)
                {
                    SetSelected(view, true);
                    _currentSelectedTarget = item;
                }
           }
        }

        /// <summary>
        /// Unsubscribes each item's events, removes its view, and clears the selection if the
        /// selected item is among them. It returns the id that was selected before the call, so a
        /// following AddItems can reselect the item with that id. Dictionary entries are left for
        /// the caller to drop.
        /// </summary>
        private string RemoveItems(IEnumerable<OverlayViewModel> items)
        {
            var lastSelectedId = _currentSelectedTarget?.Id;
            // After Dispose the dictionary is null, so nothing is removed.
            if (RelativePositions == null)
                return lastSelectedId;

            foreach (var item in items)
            {
                item.PositionChanged -= OnPositionChanged;
                item.HiddenChanged -= OnHiddenChanged;
                item.SelectedChanged -= OnSelectedChanged;
                item.HighlightChanged -= OnHighlightChanged;
                if (RelativePositions.ContainsKey(item))
                {
                    var viewWithRelativePosition = RelativePositions[item];
                    Remove(viewWithRelativePosition.View);
                    if (_currentSelectedTarget != null && item == _currentSelectedTarget)
                    {
                        lastSelectedId = _currentSelectedTarget.Id;
                        _currentSelectedTarget = null;
                    }
                }
            }

            return lastSelectedId;
        }

        protected abstract void Remove(TView view);

        protected abstract void Add(TView view);

        protected abstract void SetHidden(TView view, bool hidden);

        protected abstract void Invalidate();

        protected abstract TView ToNativeView(OverlayViewModel overlayTarget);

        /// <summary>
        /// Removes all current views, starts a fresh dictionary and recreates a view for every
        /// OverlayViewModel in the source. Example: if the item with id A was selected, RemoveItems
        /// returns A and AddItems selects the new view for the model whose Id is A.
        /// </summary>
        protected virtual void ReloadData()
        {
            var lastSelectedId = RemoveItems(RelativePositions.Keys);
            RelativePositions = new Dictionary<OverlayViewModel, ViewWithRelativePosition>();

            // With no source, the views stay removed and Invalidate is not called.
            if (_itemsSource == null)
                return;

            AddItems(_itemsSource.OfType<OverlayViewModel>(), lastSelectedId);
            Invalidate();
        }

        /// <summary>
        /// Changes from items no longer in the dictionary, for example after a reload, are ignored,
        /// as are changes whose handler runs after the source is disposed.
        /// </summary>
        protected void OnPositionChanged(object sender, OverlayViewFrame e)
        {
            InvokeOnMainThread(() =>
            {
                var ot = sender as OverlayViewModel;
                var targetView = RelativePositions?.GetValueOrDefault(ot);
                if (targetView != null)
                {
                    OverlayTargetPositionChanged(ot, e, targetView.View);
                }
            });
        }
        
        /// <summary>
        /// Uses the same main-thread lookup as OnPositionChanged. A hidden change updates both the
        /// model and the view.
        /// </summary>
        protected void OnHiddenChanged(object sender, bool e)
        {
            InvokeOnMainThread(() =>
            {
                var ot = sender as OverlayViewModel;
                var targetView = RelativePositions?.GetValueOrDefault(ot);
                if (targetView != null)
                {
                    OverlayTargetHiddenChanged(ot, e, targetView.View);
                }
            });
        }
      
        protected void OnSelectedChanged(object sender, bool e)
        {
            InvokeOnMainThread(() =>
            {
                var ot = sender as OverlayViewModel;
                var targetView = RelativePositions?.GetValueOrDefault(ot);
                if (targetView != null)
                {
                    OverlayTargetSelectedChanged(ot, e, targetView.View);
                }
            });
        }

        protected void OnHighlightChanged(object sender, bool e)
        {
            InvokeOnMainThread(() =>
            {
                var ot = sender as OverlayViewModel;
                var targetView = RelativePositions?.GetValueOrDefault(ot);
                if (targetView != null)
                {
                    OverlayTargetHighlightChanged(ot, e, targetView.View);
                }
            });
        }

        /// <summary>
        /// Subscribes to the model's events and then registers it. The dictionary Add throws if the
        /// same model is added twice.
        /// </summary>
        protected TView CreateOverlayTargetView(OverlayViewModel ot)
        {
            var targetView = ToNativeView(ot);
            ot.PositionChanged += OnPositionChanged;
            ot.HiddenChanged += OnHiddenChanged;
            ot.SelectedChanged += OnSelectedChanged;
            ot.HighlightChanged += OnHighlightChanged;
            // Debug-only items start hidden and all others start visible, whatever IsHidden held
            // before.
            ot.IsHidden = ot.IsDebugOnly;

            RelativePositions.Add(ot, new ViewWithRelativePosition
            {
                View = targetView,
                RelativeFrame = null,
            });

            if (ot.IsSelected)
            {
                SetSelected(targetView, true);
                _currentSelectedTarget = ot;
            }

            return targetView;
        }

        /// <summary>
        /// Raises a position change with a null frame on every item, which reaches
        /// OverlayTargetPositionChanged through the main-thread handler.
        /// </summary>
        [Obsolete("Only meant to be used by skia-rendering tests")]
        public void UpdateOverlayTargetPositions()
        {
            if (ItemsSource == null)
                return;

            foreach (var item in ItemsSource)
            {
                (item as OverlayViewModel).RaisePositionChanged(null);
            }
        }

        [Obsolete("Only meant to be used by skia-rendering tests")]
        public void UpdateOverlayDebugTargetsHidden(bool hidden)
        {
            if (ItemsSource == null)
                return;

            foreach (var item in ItemsSource)
            {
                var overlayViewModel = item as OverlayViewModel;
                // Only debug-only items get a position refresh and the requested hidden state.
                if (overlayViewModel.IsDebugOnly)
                {
                    overlayViewModel.RaisePositionChanged(null);
                    overlayViewModel.RaiseHiddenChanged(hidden);
                }
            }
        }

        protected abstract void OverlayTargetPositionChanged(OverlayViewModel currentOverlayItem, OverlayViewFrame e, TView targetView);

        private void OverlayTargetHiddenChanged(OverlayViewModel ot, bool hidden, TView targetView)
        {
            ot.IsHidden = hidden;
            SetHidden(targetView, hidden);
        }

        private readonly object _lockObject = new object();

        private OverlayViewModel _currentSelectedTarget;

        /// <summary>
        /// Keeps at most one item selected. Selecting a new item clears the field first and then
        /// raises a deselect on the old item. When that handler runs, the old item no longer
        /// matches the field, so it only deselects its own view.
        /// </summary>
        private void OverlayTargetSelectedChanged(OverlayViewModel ot, bool selected, TView targetView)
        {
            lock (_lockObject)
            {
                // Deselect currently selected
                if (selected && _currentSelectedTarget != null && _currentSelectedTarget != ot)
                {
                    var lastSelectedTarget = _currentSelectedTarget;
                    _currentSelectedTarget = null;
                    lastSelectedTarget.RaiseSelectedChanged(false);
                }
                else if (!selected && _currentSelectedTarget == ot)
                {
                    _currentSelectedTarget = null;
                }

                if (selected)
                {
                    _currentSelectedTarget = ot;
                    SetSelected(targetView, true);
                }
                else
                {
                    SetSelected(targetView, false);
                }

                ot.IsSelected = selected;
            }
        }

        protected abstract void SetSelected(TView targetView, bool selected);

        protected abstract void OverlayTargetHighlightChanged(OverlayViewModel ot, bool highlight, TView targetView);

        /// <summary>
        /// Stores the scroll content size and offset, then recomputes every overlay position from
        /// them.
        /// </summary>
        public void UpdateScrollView(float width, float height, float offsetLeft, float offsetTop)
        {
            ScrollViewContentWidth = width;
            ScrollViewContentHeight = height;
            ScrollViewOffsetLeft = offsetLeft;
            ScrollViewOffsetTop = offsetTop;

            UpdateOverlayPositions();
        }

        /// <summary>
        /// These defaults of 1 apply until UpdateScrollView is first called.
        /// </summary>
        protected float ScrollViewContentWidth = 1;
        protected float ScrollViewContentHeight = 1;
        protected float ScrollViewOffsetTop = 1;
        protected float ScrollViewOffsetLeft = 1;

        public void UpdateOverlayPositions()
        {
            if (ItemsSource == null)
                return;

            foreach (object item in ItemsSource)
            {
                var vm = item as OverlayViewModel;
                UpdateOverlayPosition(vm);
            }
        }

        protected abstract void UpdateOverlayPosition(OverlayViewModel viewModel);

        /// <summary>
        /// False for Up and Down, true for any other orientation.
        /// </summary>
        public bool IsRotated
        {
            get
            {
                if (CurrentImageOrientation == SkiaScrollViewImageOrientation.Up || CurrentImageOrientation == SkiaScrollViewImageOrientation.Down)
                {
                    return false;
                }

                return true;
            }
        }

        public SkiaScrollViewImageOrientation CurrentImageOrientation { get; set; }

        #region Disposable

        private IDisposable _subscription;

        /// <summary>
        /// Cleanup happens only when called from Dispose. Each item is unsubscribed and its view
        /// removed, then the dictionary is set to null, which makes later item handlers and
        /// RemoveItems do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_subscription != null)
                {
                    _subscription.Dispose();
                    _subscription = null;
                }

                if (RelativePositions != null)
                {
                    foreach (var x in RelativePositions)
                    {
                        x.Key.PositionChanged -= OnPositionChanged;
                        x.Key.HiddenChanged -= OnHiddenChanged;
                        x.Key.SelectedChanged -= OnSelectedChanged;
                        x.Key.HighlightChanged -= OnHighlightChanged;
                        Remove(x.Value.View);
                    }

                    RelativePositions = null;
                }
            }
        }

        /// <summary>
        /// The finalizer passes false, which does no cleanup.
        /// </summary>
        ~BaseOverlayViewsSource()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion Disposable
    }
}
