/*
 * Drives touch gestures over a vertical list of categories. Vertical drags move a shared
 * TranslateTransform on the items control and change which category is marked selected, while
 * horizontal drags go to the current category's loop panel. Initialize must succeed first, because
 * it creates the transform and measures the container height that sets the per-category offset and
 * the snap threshold. A gesture runs Starting, Delta, optionally Inertia, then Completed; Starting
 * records the origin offset, the current index and the category view that the later handlers read.
 * Completed can fire the tapped program's command, then either forwards to the loop panel or snaps
 * with ScrollToIndex, which swaps the current category and animates while _isAnimating blocks new
 * gestures.
 */
using Dymbrary.Extensions;
using Dymbrary.Models;
using Dymbrary.Utils;
using Launcher.Core.DataManagers;
using Launcher.Core.ViewModels;
using Launcher.Core.ViewModels.MainScreens;
using Launcher.Core.Views.UiElements;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Launcher.Core.Strategies {
    /// <summary>
    /// Implements a manipulation behaviour associated to a <see cref="LineManipulationStrategy"/>
    /// </summary>
    public class LineManipulationStrategy : AbstractManipulationStrategy {
        #region Attributes

        private double _threshold;         //Movement needed to trigger the next/previous category
        private double _originTranslate;   //Y position of the category at the beginning of the manipulation
        /// <summary>
        /// Set by ScrollToIndex and cleared by the animation's completion callback; while true,
        /// Starting cancels gestures and the other handlers return early.
        /// </summary>
        private bool _isAnimating;
        private int _currentIndex;   //Index of the category in the model when the current category was selected
        /// <summary>
        /// Reset in Starting and set once a delta goes to the loop panel; after that, a delta whose
        /// own X exceeds its Y stays horizontal. It is cleared again when cumulative Y beats
        /// cumulative X.
        /// </summary>
        private bool _horizontalMove;
        /// <summary>
        /// Height of one category container, measured in Initialize; ScrollToIndex moves the list
        /// by this much per index.
        /// </summary>
        private double _offset;
        /// <summary>
        /// First child of the items control's TransformGroup: vertical deltas move its Y, and
        /// ScrollToIndex replaces the whole object.
        /// </summary>
        private TranslateTransform _translate;
        /// <summary>
        /// Category view found in Starting; it may be null, and each handler checks it before
        /// forwarding.
        /// </summary>
        private CategoryView _currentCategory;

        #endregion

        #region Class Methods

        /// <summary>
        /// Runs its setup once: after IsInitialized is set, later calls return at once.
        /// </summary>
        public override void Initialize(LauncherViewModel data, ItemsControl categoriesControl) {
            if (IsInitialized)
                return;

            base.Initialize(data, categoriesControl);

            var container = this.ItemsControl.ItemContainerGenerator.ContainerFromItem(this.Data.CurrentCategory) as FrameworkElement;

            // If the container is not yet generated, this returns with _translate still null and
            // IsInitialized false, so the caller starts no gesture or scroll yet.
            if (container == null)
                return;

            // Starts at Y 360, the same base from which ScrollToIndex subtracts index times
            // _offset, so index 0 lines up with this start.
            _translate = new TranslateTransform(0, 360);
            _offset = container.ActualHeight;
            // Example: a container 200 high gives an offset of 200 and a threshold of 50 for a
            // drag to count as a category change.
            _threshold = _offset / 4;
            // Replaces any existing render transform; ScrollToIndex relies on _translate being
            // child 0 of this group.
            ItemsControl.RenderTransform = new TransformGroup();
            (ItemsControl.RenderTransform as TransformGroup).Children.Add(_translate);
            IsInitialized = true;
        }

        public override void ManipulationDelta(ManipulationDeltaEventArgs e) {
            // A squared length over 15000 means a single step of more than about 122 units.
            if (e.DeltaManipulation.Translation.LengthSquared > 15000) { //NOTE: Cas des bizarres choses, la on sarrete si on dépasse une distance seuils.
                return;
            }

            // NOTE: disable double manipulations on animation
            if (_isAnimating)
                return;

            // HasMoved becomes true only when cumulative movement exceeds the tap tolerance on
            // both axes at once. A purely vertical or purely horizontal drag leaves it false, and
            // Completed reads false as a possible tap.
            if ((Math.Abs(e.CumulativeManipulation.Translation.X) > DataWrapper.TapTolerance) && (Math.Abs(e.CumulativeManipulation.Translation.Y) > DataWrapper.TapTolerance)) {
                if (_currentCategory != null)
                    this._currentCategory.HasMoved = true;
            } else if (_currentCategory != null)
                this._currentCategory.HasMoved = false;

            //NOTE: Translation X
            if (_horizontalMove && (Math.Abs(e.DeltaManipulation.Translation.X) > Math.Abs(e.DeltaManipulation.Translation.Y))) {
                var curCat = Data.CurrentCategory;

                if (curCat != null) {
                    // Flags programs of every category as manipulated, not only those of the
                    // current one.
                    Parallel.ForEach(Data.Categories,(cat) => {
                        foreach(var app in cat.Applications) {
                            app.IsManipulated = true;
                        }
                    });
                }

                if (_currentCategory != null) 
                _currentCategory.LoopPanel_OnManipulationDelta(_currentCategory.LoopPanel, e);
                e.Handled = true;
            }
            else if (Math.Abs(e.CumulativeManipulation.Translation.X) < Math.Abs(e.CumulativeManipulation.Translation.Y)) {


                // Reaching this branch ends horizontal mode, so later deltas are judged on
                // cumulative movement again.
                _horizontalMove = false;

                var curCat = Data.CurrentCategory;
                if (curCat != null) {
                    if ((Math.Abs(e.DeltaManipulation.Translation.X) > DataWrapper.TapTolerance) || (Math.Abs(e.DeltaManipulation.Translation.Y) > DataWrapper.TapTolerance)) {
                        Parallel.ForEach(curCat.Applications, (app) => {
                            app.IsManipulated = true;
                        });
                    }



                    //Translation en Y
                    _translate.Y += e.DeltaManipulation.Translation.Y;

                    //On passe a la category suivante quand on est arrivé à un certain seuil.
                    if (_translate.Y - _originTranslate > _threshold && _currentIndex > 0) {
                        // The neighbour is marked selected as soon as the drag passes the
                        // threshold; Data.CurrentCategory itself changes only in ScrollToIndex.
                        // Example: with threshold 50, a drag of +60 from the origin selects index
                        // _currentIndex - 1, and a drag of -60 selects _currentIndex + 1.
                        curCat.SelectionState = ESelectionState.NotSelected;
                        this.Data.Categories[_currentIndex - 1].SelectionState = ESelectionState.Selected;
                    } else if (_translate.Y - _originTranslate < -_threshold && _currentIndex < this.Data.Categories.Count - 1) {
                        curCat.SelectionState = ESelectionState.NotSelected;
                        this.Data.Categories[_currentIndex + 1].SelectionState = ESelectionState.Selected;
                    } else {
                        // The per-category reset is queued on the dispatcher, so it runs after the
                        // synchronous Selected assignment on curCat below. curCat is skipped,
                        // so it keeps its state.
                        Action<int> actionForEachCat = new Action<int>((index) => {
                            Application.Current.Dispatcher.InvokeAsync(() => {
                                var categoryViewModel = this.Data.Categories[index];

                                if (categoryViewModel.SelectionState == ESelectionState.Selected
                                    && categoryViewModel != curCat) {
                                    categoryViewModel.SelectionState = ESelectionState.NotSelected;
                                }
                            });
                        });
                        // Indexes are captured now, but each queued action reads the category list
                        // only when it runs on the dispatcher.
                        Parallel.For(0, Data.Categories.Count, actionForEachCat);
                        curCat.SelectionState = ESelectionState.Selected;
                    }
                }
                e.Handled = true;
            }
            else  if (_currentCategory != null) {

                // Entered when cumulative X is at least cumulative Y; the drag stays horizontal
                // for later deltas until a cumulative Y exceeds X.
                this._horizontalMove = true;
                var curCat = Data.CurrentCategory;

                if (curCat != null) {
                    Parallel.ForEach(curCat.Applications, (app) => {
                        app.IsManipulated = true;
                    });
                }

                this._currentCategory.LoopPanel_OnManipulationDelta(this._currentCategory, e);
                e.Handled = true;
            }
        }

        public override void ManipulationStarting(ManipulationStartingEventArgs e) {
            if (_isAnimating) {
                // A gesture begun during a snap animation is cancelled, so none of its later
                // events reach these handlers.
                e.Cancel();
                return;
            }

            // Positions are reported relative to the main window, and Completed maps the tile
            // bounds into that same space.
            e.ManipulationContainer = System.Windows.Application.Current.MainWindow;


            // Saves the offset and the index that the threshold checks in Delta and Completed
            // measure from.
            _originTranslate = _translate.Y;
            _currentIndex = Data.Categories.IndexOf(Data.CurrentCategory);

            this._horizontalMove = false;
            // Finds the CategoryView inside the current category's container; when none is found,
            // forwarding to the loop panel is skipped.
            this._currentCategory = this.ItemsControl.ItemContainerGenerator.ContainerFromItem(Data.CurrentCategory).GetChildOfType<CategoryView>();

            if (_currentCategory != null) {
                this._currentCategory.LoopPanel_OnManipulationStarting(this._currentCategory.LoopPanel, e);
            }

            e.Handled = true;
        }

        /// <summary>
        /// Forwards inertia to the loop panel whatever the direction of the gesture.
        /// </summary>
        public override void ManipulationInertia(ManipulationInertiaStartingEventArgs e) {
            if (_isAnimating) {
                return;
            }

            if (_currentCategory != null) {
                _currentCategory.LoopPanel_OnManipulationInertiaStarting(_currentCategory.LoopPanel, e);
            }
        }

        public override void ManipulationCompleted(ManipulationCompletedEventArgs e) {
            if (_isAnimating) {
                return;
            }

            // Tap handling runs only when HasMoved is false, that is, when movement did not exceed
            // the tolerance on both axes.
            if (_currentCategory != null && !_currentCategory.HasMoved && Data.CurrentCategory != null) {

                // Clears the flag only for the current category's programs, although Delta may set
                // it on every category.
                foreach (var app in Data.CurrentCategory.Applications) { app.IsManipulated = false; }

                //NOTE: Tap Application
                if (_currentCategory.ViewModel == Data.CurrentCategory && e.TotalManipulation.IsTap()) {
                    var appX = e.ManipulationOrigin.X;
                    var appY = e.ManipulationOrigin.Y;

                    var appElement = _currentCategory.ApplicationsItemsControl.ItemContainerGenerator.ContainerFromItem(Data.CurrentCategory.CurrentApplication) as FrameworkElement;

                    // No tile when the category has no current program: an empty rectangle, which no
                    // tap falls in.
                    var coordBounds = appElement == null ? Rect.Empty : appElement.TransformToVisual(e.ManipulationContainer as Visual).TransformBounds(new Rect(0, 0, appElement.ActualWidth, appElement.ActualHeight));

                    // The command fires only when the touch origin lies inside the current
                    // program's tile bounds, in main-window coordinates.
                    if (appX >= coordBounds.Left && appX <= coordBounds.Right && appY >= coordBounds.Top && appY <= coordBounds.Bottom)
                        if (Data.CurrentCategory.CurrentApplication.LineTouchUpCommand != null)
                            Data.CurrentCategory.CurrentApplication.LineTouchUpCommand.Execute(null);
                }
            }

            if (_horizontalMove) {
                if (_currentCategory != null)
                    _currentCategory.LoopPanel_OnManipulationCompleted(_currentCategory.LoopPanel, e);
                e.Handled = true;
            } else {
                // Snaps only when the list moved more than 0.1 vertically. Example: with threshold
                // 50, a net drag of -70 scrolls to the next index, and a net drag of 30 snaps back
                // to the current one.
                if ((Data.Categories != null) && (Data.CurrentCategory != null) && (Math.Abs(_translate.Y - _originTranslate) > 0.1)) {
            int val = Data.Categories.IndexOf(Data.CurrentCategory);
            if (_translate.Y - _originTranslate > _threshold) {
                ScrollToIndex(val - 1);
            }
            else if (_translate.Y - _originTranslate < -_threshold) {
                ScrollToIndex(val + 1);
                }
            else ScrollToIndex(val);
                }
            }
        }

        /// <summary>
        /// Clamps the index, sets the transform to its end position and swaps the current category,
        /// then animates from the old position. Example: index 2 with offset 200 targets Y = 360 -
        /// 400 = -40.
        /// </summary>
        public override void ScrollToIndex(int index) {
            // Copied before replacement so the animation starts from the position before the
            // scroll.
            var oldTranslate = _translate.Clone();

            if (Data.Categories != null) { 
            // Example: with 5 categories, -1 becomes 0 and 7 becomes 4.
            index = Math.Min(Math.Max(0, index), Data.Categories.Count - 1);
            _translate = new TranslateTransform(0, 360 - index * _offset);
            (ItemsControl.RenderTransform as TransformGroup).Children[0] = _translate;
               // The old category is deselected and disabled before the new one is assigned and
               // enabled.
               if (Data.CurrentCategory != null)
                    Data.CurrentCategory.SelectionState = ESelectionState.NotSelected;
                if (Data.CurrentCategory != null)
                    Data.CurrentCategory.Disable();
                
                Data.CurrentCategory = this.Data.Categories[index];

                if (Data.CurrentCategory != null)
                    Data.CurrentCategory.Enable();
            }
            // Also runs when Categories is null, so the existing current category is marked
            // selected again.
            if (Data.CurrentCategory != null)
                Data.CurrentCategory.SelectionState = ESelectionState.Selected;

            // Cleared only by the animation's completion callback, so gestures stay blocked for
            // the whole animation.
            _isAnimating = true;

            oldTranslate.AnimateTranslation(_translate, 0.5, new QuarticEase { EasingMode = EasingMode.EaseOut }, ItemsControl, () => {
                _isAnimating = false;
            });

            // Raised after every scroll request, including one to the current index.
            this.OnCheckArrowRequested();
        }

        /// <summary>
        /// Clears the references to the view model, items control, transform and category view, so
        /// this strategy no longer holds them.
        /// </summary>
        public override void Dispose() {
            this.Data = null;
            this.ItemsControl = null;
            this._translate = null;
            this._currentCategory = null;
        }

        #endregion
    }
}
