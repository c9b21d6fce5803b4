/*
 * Shows a looping vertical strip of product media next to a thumbnail list, and keeps both on the
 * same selected item. Position in the strip is a LoopPanel offset in item units. Item i sits
 * centered at i + 0.5, plus any whole number of passes through the list. Drags, the previous and
 * next buttons and thumbnail selection all end in ScrollToOffset, which animates to a centered
 * offset and writes the matching index back to the thumbnail list. That write raises the thumbnail
 * selection handler, which pauses and starts any MediaPlayer in the photo containers and stores
 * the index in the view model. The loop panel and the thumbnail scroll viewer are found only in a
 * deferred dispatcher callback, and the button and drag handlers use these fields.
 */
using System;
using System.Linq;
using System.Runtime;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Dymbrary.Extensions;
using Dymbrary.UiElements.Panels;
using Dymbrary.Utils;
using Bellabex.Modules.Dysplay.VideoPlayer;


namespace Bellabex.Modules.Dysplay.ProductSheet {
    public class GalleryView : Control {
        /// <summary>
        /// Minimum total vertical travel for a completed drag to count as a swipe to the
        /// neighbouring item rather than a snap back to the nearest one; public and static, so a
        /// change affects every instance.
        /// </summary>
        public static double TAP_TOLERANCE = 20;
        public event EventHandler<ManipulationDeltaEventArgs> OnHorizontalScroll;
        /// <summary>
        /// Photo count cached from the view model; all loop and index arithmetic divides by it or
        /// takes the remainder by it.
        /// </summary>
        private int _itemCount;
        private LoopPanel _loopPanel;
        /// <summary>
        /// Set while a vertical drag on the photos or the thumbnails is being consumed here; only
        /// the photo strip's completion handler clears it.
        /// </summary>
        private bool _captureTouch;
        private ScrollViewer _scrollViewer;

        private ItemsControl lbPhotos;
        private ListBox lbMini;
        private Grid gdPhoto;
        private UIElement _zoomButton;


        /// <summary>
        /// Returns null whenever the data context is something other than a GalleryViewModel.
        /// </summary>
        public GalleryViewModel ViewModel { get { return DataContext as GalleryViewModel; } set { DataContext = value; } }

        public GalleryView() {
            DataContextChanged += OnDataContextChanged;
            IsVisibleChanged += ProductSheet_IsVisibleChanged;
        }

        static GalleryView() {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(GalleryView), new FrameworkPropertyMetadata(typeof(GalleryView)));
        }

        /// <summary>
        /// The buttons are wired only if present; without lbMini no thumbnail or photo-strip
        /// handlers are attached and the loop panel is never looked up.
        /// </summary>
        public override void OnApplyTemplate() {
            base.OnApplyTemplate();
            
            
           
            gdPhoto = Template.FindName("gdPhoto", this) as Grid;
            lbPhotos = Template.FindName("lbPhotos", this) as ItemsControl;
            lbMini = Template.FindName("lbMini", this) as ListBox;
            var btnPrevious = Template.FindName("btnPrevious", this) as UIElement;
            if (btnPrevious != null)
                btnPrevious.TouchDown += btnPrevious_TouchDown;
            var btnNext = Template.FindName("btnNext", this) as UIElement;
            if (btnNext != null)
                btnNext.TouchDown += btnNext_TouchDown;
            _zoomButton = Template.FindName("btnZoom", this) as UIElement;
            if (_zoomButton != null)
                _zoomButton.ManipulationCompleted += ZoomButtonOnManipulationCompleted;
            
            if(lbMini!=null) {
                lbMini.SelectionChanged += list_SelectionChanged;
                lbMini.MouseLeftButtonDown += LbMini_OnMouseLeftButtonDown;
                lbMini.ManipulationDelta += LbMini_OnManipulationDelta;
                lbMini.ManipulationCompleted += LbMini_OnManipulationCompleted;
                
                // Deferred to ContextIdle so the lookups below run after pending layout work, once
                // the items controls have built their panels and containers.
                Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, (Action) delegate() {
                    _loopPanel = lbPhotos.GetChildOfType<LoopPanel>();
                    // Starts centered on the first item before any animation runs.
                    _loopPanel.Offset = 0.5;
                    _loopPanel.ManipulationDelta += GdPhoto_OnManipulationDelta;
                    _loopPanel.ManipulationCompleted += GdPhoto_OnManipulationCompleted;
                    _loopPanel.ManipulationInertiaStarting += LbPhotos_OnManipulationInertiaStarting;
                    _scrollViewer = lbMini.GetChildOfType<ScrollViewer>();
                    
                    
                    if (ViewModel.Photos.Count > 0) {
                        // Set before SelectItemIndex(0), so that when ScrollToOffset writes index
                        // 0 into lbMini, the selection handler sees no difference from the view
                        // model and skips its pause, play and re-scroll step.
                        ViewModel.SelectedItemIndex = 0;
                        if (lbPhotos != null) {
                            DependencyObject container = null;
                            // With no thumbnail selected the first container is used; a container
                            // that has not been generated yet gives null and no playback starts.
                            if (lbMini.SelectedIndex < 0) {
                                container = lbPhotos.ItemContainerGenerator.ContainerFromIndex(0);
                            } else {
                                container = lbPhotos.ItemContainerGenerator.ContainerFromIndex(lbMini.SelectedIndex);
                            }
                            if (container != null) {
                                var media = container.GetChildOfType<MediaPlayer>();
                                if (media != null) {
                                    // Queued at ApplicationIdle, a lower priority than the
                                    // surrounding ContextIdle callback, so playback starts after
                                    // that callback and other pending work finish.
                                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, (Action) (() => { media.Play(); }));
                                }
                            }

                        }


                        SelectItemIndex(0);
                    }
                    
                });
            }
           
        }

        private void ZoomButtonOnManipulationCompleted(object sender, ManipulationCompletedEventArgs manipulationCompletedEventArgs) {
            // Only a tap, as judged by IsTap on the total manipulation, opens the display; a drag
            // across the button does nothing.
            if (manipulationCompletedEventArgs.TotalManipulation.IsTap()) {
                ViewModel.SendDisplayEvent();
            }
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs) {
            if (ViewModel == null) {
                return;
            }
            // Re-announces every property to bindings for the new context; _itemCount is updated
            // only here, so later changes to Photos do not reach the loop arithmetic.
            ViewModel.Refresh();
            _itemCount = ViewModel.Photos.Count;
        }

        private void SwithOffOthers(int index) {
        }

        public void SwitchOffVideos() {
        }

        private void list_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // A cleared selection (-1), or one that already equals the view model's index, skips
            // media switching and scrolling; the assignment below runs in every case, so -1 is
            // stored too.
            if (lbMini.SelectedIndex >= 0 && lbMini.SelectedIndex != ViewModel.SelectedItemIndex) {
                // The old item's player is paused and the new one played, each queued at Input
                // priority instead of running inside the selection change.
                MediaPlayer videoPlayerCurrent = lbPhotos.ItemContainerGenerator.ContainerFromIndex(ViewModel.SelectedItemIndex).GetChildOfType<MediaPlayer>();
                if (videoPlayerCurrent != null)
                    Dispatcher.BeginInvoke(DispatcherPriority.Input, (Action)(videoPlayerCurrent.Pause));
                MediaPlayer videoPlayer = lbPhotos.ItemContainerGenerator.ContainerFromIndex(lbMini.SelectedIndex).GetChildOfType<MediaPlayer>();
                if (videoPlayer != null)
                    Dispatcher.BeginInvoke(DispatcherPriority.Input, (Action)(videoPlayer.Play));
                // Re-enters ScrollToOffset for the chosen item within the loop pass the panel is
                // currently in.
                SelectItemIndex(lbMini.SelectedIndex);
            }
            ViewModel.SelectedItemIndex = lbMini.SelectedIndex;
        }

        public void HandleVerticalManipulationDelta(double deltaY) {
            // With zero or one item the strip does not move.
            if (_itemCount <= 1) {
                return;
            }
            // 610 units of finger travel move the strip by one item; a downward drag of 305 lowers
            // the offset by 0.5, toward smaller indices.
            _loopPanel.Offset -= deltaY/610d;
        }
        public void HandleVerticalManipulationCompleted(double totalY) {
            if (_itemCount <= 1) {
                return;
            }
            if (Math.Abs(totalY) > TAP_TOLERANCE) {
                // Upward (negative totalY) rounds up to the next center and downward rounds down.
                // Rounding to one decimal first lets an offset within 0.05 of a boundary count as
                // on it: 1.52 dragged upward gives Round(2.02, 1) = 2.0, Ceiling 2, target 1.5,
                // while 1.6 gives 2.1, Ceiling 3, target 2.5.
                var targetedOffset = totalY < 0 ? Math.Ceiling(Math.Round(_loopPanel.Offset + 0.5, 1)) - 0.5 : Math.Floor(Math.Round(_loopPanel.Offset + 0.5, 1)) - 0.5;
                ScrollToOffset(targetedOffset);
            } else {
                // A short move returns to the nearest center: 0.7 becomes Round(0.2) + 0.5 = 0.5.
                // Math.Round sends midpoints to even, so 1.0 becomes 0.5 and 2.0 becomes 2.5.
                ScrollToOffset(Math.Round(_loopPanel.Offset - 0.5) + 0.5);
            }
        }

        public void MiniHandleVerticalManipulationDelta(double deltaY)
        {
        }

        public void HandleMiniTap(Point screenPosition, IInputElement manipulationContainer) {
            var tapPointInImages = screenPosition.Y;
            // Only the Y coordinate is compared. If several bounds contain the point, the last
            // match wins. Thumbnails without a generated container are not on screen.
            foreach (var item in lbMini.Items) {
                var container = lbMini.ItemContainerGenerator.ContainerFromItem(item) as FrameworkElement;
                if (container == null) continue;
                // Bounds are mapped into manipulationContainer, the same space both callers use
                // for the tap position.
                var containerRect = container.TransformToVisual(manipulationContainer as Visual)
                    .TransformBounds(new Rect(0, 0, container.ActualWidth, container.ActualHeight));
                if (tapPointInImages >= containerRect.Top && tapPointInImages <= containerRect.Bottom) {
                    // Setting SelectedItem raises list_SelectionChanged, which scrolls the photo
                    // strip.
                    lbMini.SelectedItem = item;
                }
            }
        }

        private void btnPrevious_TouchDown(object sender, TouchEventArgs e) {
            // Moves up one center: from 1.5, Floor(2.5) + 0.5 = 2.5, and from an off-center 1.3,
            // Floor(2.3) + 0.5 = 2.5.
            ScrollToOffset(Math.Floor(_loopPanel.Offset + 1) + 0.5);
        }

        private void btnNext_TouchDown(object sender, TouchEventArgs e) {
            // Moves down one center: from 1.5, Ceiling(0.5) - 0.5 = 0.5; from 0.5 it reaches -0.5,
            // which GetSelectedIndex wraps to the last item.
            ScrollToOffset(Math.Ceiling(_loopPanel.Offset - 1) - 0.5);
        }

        /// <summary>
        /// Targets are centers (k + 0.5) that may lie outside 0 to _itemCount; the offset itself is
        /// never wrapped, only the index derived from it.
        /// </summary>
        private void ScrollToOffset(double targetedOffset) {
            var offsetAnimation = new DoubleAnimation(_loopPanel.Offset, targetedOffset,
                new Duration(TimeSpan.FromSeconds(0.5)), FillBehavior.Stop) {
                    EasingFunction = new ElasticEase {
                        EasingMode = EasingMode.EaseOut,
                        Oscillations = 1,
                        Springiness = 6
                    }
                };
            _loopPanel.BeginAnimation(LoopPanel.OffsetProperty, offsetAnimation);
            _loopPanel.Offset = targetedOffset;
            // When the index changes this raises list_SelectionChanged, which can switch media and
            // re-enter this method through SelectItemIndex.
            lbMini.SelectedIndex = GetSelectedIndex(targetedOffset);
            SwithOffOthers(ViewModel.SelectedItemIndex);
            MiniScrollToItem(lbMini.SelectedItem);

            
        }

        public bool ScreenPointInPhoto(Point screenPoint) {
            return gdPhoto.ScreenPointInControl(screenPoint);
        }

        public bool ScreenPointInMini(Point screenPoint) {
            return true;
        }

        private int GetSelectedIndex(double offset) {
            // Removes the 0.5 centering and then wraps into 0 to _itemCount - 1. With 4 items, 5.5
            // gives 5 % 4 = 1 and -0.5 gives -1 % 4 + 4 = 3. A negative multiple such as -4 gives
            // 0 + 4 = 4, which the range check turns into 0. Needs _itemCount above zero, since
            // integer % by zero throws.
            var selectedIndex = (int) Math.Round(offset - 0.5);
            selectedIndex = selectedIndex >= 0 ? selectedIndex % _itemCount : selectedIndex % _itemCount + _itemCount;
            if (selectedIndex < 0 || selectedIndex >= _itemCount) {
                selectedIndex = 0;
            }
            return selectedIndex;
        }

        private void SelectItemIndex(int id) {
            // Puts item id in the loop pass the panel already occupies, so the strip moves less
            // than one full pass. With 4 items, offset 9.5 gives prefix Floor(2.375) = 2, and item
            // 1 lands at 1.5 + 8 = 9.5; offset -2.5 gives Ceiling(-0.625) - 1 = -1, landing at 1.5
            // - 4 = -2.5. An offset of exactly 0 takes the second branch, prefix -1.
            double offset = id + 0.5;
            int prefix = 0;
            if (_loopPanel.Offset > 0) {
                prefix = (int) Math.Floor(_loopPanel.Offset / _itemCount);
            } else {
                prefix = (int) Math.Ceiling(_loopPanel.Offset / _itemCount) - 1;
            }
            offset = offset + prefix * _itemCount;
            ScrollToOffset(offset);
        }

        private void MiniScrollToItem(object item) {
            // Returns early before the deferred setup has found the scroll viewer, or when no
            // bounds are available for the item.
            if (_scrollViewer == null) {
                return;
            }
            var itemBounds = item.ListBoxItemBoundsFromObject(lbMini);
            if (itemBounds == null) {
                return;
            }
            double offset = 0;
            // An item reaching the bottom edge is brought up to 50 units above it: with a 400-high
            // viewport at offset 0 and bounds 380 to 460, the new offset is 460 - 400 + 50 = 110.
            // An item at or above the top edge is aligned to the top, and a fully visible one
            // causes no scroll.
            if (itemBounds.Value.Bottom >= _scrollViewer.VerticalOffset + _scrollViewer.ViewportHeight) {
                offset = Math.Max(0, itemBounds.Value.Bottom- _scrollViewer.ViewportHeight +50);
            } else if (itemBounds.Value.Top <= _scrollViewer.VerticalOffset) {
                offset = Math.Max(0, itemBounds.Value.Top);
            } else {
                return;
            }
            _scrollViewer.ScrollToVerticalOffset(offset);
        }

        public void HandleTouchEvent(object sender, TouchEventArgs e) {
            if (_itemCount > 0) {
                var selectedIndex = (int) Math.Round(_loopPanel.Offset - 0.5);
                selectedIndex = selectedIndex >= 0 ? selectedIndex % _itemCount : selectedIndex % _itemCount + _itemCount;
                if (selectedIndex >= lbPhotos.Items.Count) {
                    return;
                }
                var currentItem = ViewModel.Photos[selectedIndex];


            }
        }


        protected virtual void OnOnHorizontalScroll(ManipulationDeltaEventArgs e) {
            // Copied to a local so the null check and the call see the same delegate even if a
            // handler is removed in between.
            EventHandler<ManipulationDeltaEventArgs> handler = OnHorizontalScroll;
            if (handler != null)
                handler(this, e);
        }


        #region ChildTouch
        private void GdPhoto_OnManipulationDelta(object sender, ManipulationDeltaEventArgs e) {
            // Only drags at least as vertical as they are horizontal move the strip and are marked
            // handled; horizontal ones keep routing.
            if (Math.Abs(e.DeltaManipulation.Translation.Y) >= Math.Abs(e.DeltaManipulation.Translation.X)) {
                if (Math.Abs(e.DeltaManipulation.Translation.Y) > 0) {
                    HandleVerticalManipulationDelta(e.DeltaManipulation.Translation.Y);
                    _captureTouch = true;
                    e.Handled = true;
                }
            }
            // Two or more fingers on the strip request the same display event the zoom button
            // sends.
            if (e.Manipulators.Count() > 1) {
                ViewModel.SendDisplayEvent();
            }
        }

        private void GdPhoto_OnManipulationCompleted(object sender, ManipulationCompletedEventArgs e) {
            // Snapping runs for every completed manipulation, using only the vertical total, and
            // the flag is cleared afterwards.
            HandleVerticalManipulationCompleted(e.TotalManipulation.Translation.Y);
            _captureTouch = false;
        }

        private void LbPhotos_OnManipulationInertiaStarting(object sender, ManipulationInertiaStartingEventArgs e) {
            // Inertia starts before completion is raised, so the flag still holds; the event is
            // marked handled only for drags this control consumed.
            if (_captureTouch) {
                e.Handled = true;
            }
        }

        private void LbMini_OnManipulationDelta(object sender, ManipulationDeltaEventArgs e) {
            // Vertical-dominant drags scroll the thumbnail list directly by the finger movement;
            // moving the finger down lowers the vertical offset.
            if (Math.Abs(e.DeltaManipulation.Translation.Y) < Math.Abs(e.DeltaManipulation.Translation.X)) {
                return;
            }
            if (Math.Abs(e.DeltaManipulation.Translation.Y) > 0) {
                _scrollViewer.ScrollToVerticalOffset(_scrollViewer.VerticalOffset - e.DeltaManipulation.Translation.Y);
                _captureTouch = true;
                e.Handled = true;
            }
        }
        private void LbMini_OnManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            if (e.TotalManipulation.IsTap())
            {
                // The manipulation origin is relative to the manipulation container passed with
                // it.
                HandleMiniTap(e.ManipulationOrigin, e.ManipulationContainer);
                e.Handled = true;
            }

        }
        private void LbMini_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // For a mouse click, the position is taken relative to the list, and the list is also
            // the container used for the bounds mapping.
            HandleMiniTap(e.GetPosition(sender as IInputElement), sender as IInputElement);
        }
        #endregion

        private void ProductSheet_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e) {
        }
    }
}
