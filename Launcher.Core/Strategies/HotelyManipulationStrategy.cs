#region Using Directives

using Dymbrary.Utils;
using Launcher.Core.ViewModels;
using Launcher.Core.DataManagers;
using Launcher.Core.ViewModels.MainScreens;
using Launcher.Core.Views.UiElements;

using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

#endregion

namespace Launcher.Core.Strategies
{
    /// <summary>
    /// Pages categories, which stand side by side, by the container width kept in _offset; a drag
    /// beyond a quarter of that width selects the neighbour.
    /// </summary>
    public class HotelyManipulationStrategy : AbstractManipulationStrategy
    {
        #region Fields

        private CategoryView _currentCategory;

        private bool _isAnimating;

        private TranslateTransform _translate;

        private double _originTranslate;

        private double _threshold;

        private int _currentIndex;

        private bool _horizontalMove;

        private double _offset;

        #endregion

        #region Methods

        public override void Initialize(LauncherViewModel data, ItemsControl categoriesControl)
        {
            if(!IsInitialized)
            {
                base.Initialize(data, categoriesControl);

                var container = ItemsControl.ItemContainerGenerator.ContainerFromItem(Data.CurrentCategory) as FrameworkElement;

                // Before the container is generated nothing is set up and IsInitialized stays
                // false, so the caller starts no gesture or scroll yet.
                if(container == null)
                    return;

                _translate = new TranslateTransform(0, 360);

                _offset = container.ActualWidth;

                // One quarter of a page; for example a 400-wide container gives 100.
                _threshold = _offset / 4;

                ItemsControl.RenderTransform = new TransformGroup();

                (ItemsControl.RenderTransform as TransformGroup).Children.Add(_translate);

                IsInitialized = true;
            }
        }

        public override void ManipulationDelta(ManipulationDeltaEventArgs e)
        {
            // Single-frame jumps longer than about 122 units (122² ≈ 15000) are ignored as
            // spurious.
            if (e.DeltaManipulation.Translation.LengthSquared > 15000)
            {
                return;
            }

            // Checks to see if the card has moved
            if (Math.Abs(e.CumulativeManipulation.Translation.X) > DataWrapper.TapTolerance ||
                Math.Abs(e.CumulativeManipulation.Translation.Y) > DataWrapper.TapTolerance)
            {
                if(_currentCategory != null)
                {
                    _currentCategory.HasMoved = true;
                }
            }
            else
            {
                if(_currentCategory != null)
                {
                    _currentCategory.HasMoved = false;
                }
            }

            // Input during the scroll animation is swallowed so the drag cannot fight the running
            // translation.
            if (_isAnimating)
            {
                e.Handled = true;
                return;
            }

            // Only mostly horizontal deltas move the strip; other moves stay unhandled for inner
            // controls.
            if (Math.Abs(e.DeltaManipulation.Translation.X) > Math.Abs(e.DeltaManipulation.Translation.Y))
            {
                // just a simple check to handle null here
                var viewModel = Data.CurrentCategory;

                // enables manipulation values in the threads above for the application tiles
                if (viewModel != null)
                {
                    Parallel.For(0, viewModel.Applications.Count,
                                         delegate(int index)
                                         {
                                             // Updates are posted back to the UI thread; the
                                             // parallel loop only schedules them.
                                             Application.Current.Dispatcher.InvokeAsync(
                                                 () => viewModel.Applications[index].IsManipulated = true);
                                         });

                    _translate.X += e.DeltaManipulation.Translation.X;

                    // Past the threshold the neighbour is highlighted as a preview; the actual
                    // page change waits for ManipulationCompleted.
                    if (_translate.X - _originTranslate > _threshold && _currentIndex > 0)
                    {
                        // if the manipulation baseline is greater than the set threshold  and 
                        // the current category is not the first object in the Data.Categories list
                        viewModel.SelectionState = Dymbrary.Models.ESelectionState.NotSelected;
                        Data.Categories[_currentIndex - 1].SelectionState = Dymbrary.Models.ESelectionState.Selected;
                    }
                    else if (_translate.X - _originTranslate < -_threshold && _currentIndex < Data.Categories.Count - 1)
                    {
                        // if the manipulation baseline is greater than the set threshold AND 
                        // the current category is not the last object in the Data.Categories list
                        viewModel.SelectionState = Dymbrary.Models.ESelectionState.NotSelected;
                        Data.Categories[_currentIndex + 1].SelectionState = Dymbrary.Models.ESelectionState.Selected;
                    }
                    else
                    {
                        //just setting the current viewmodel as the selected item
                        Parallel.For(0, Data.Categories.Count,
                                         delegate(int index)
                                         {
                                             Application.Current.Dispatcher.InvokeAsync(() =>
                                                {
                                                    var categoryViewModel = Data.Categories[index];
                                                    if(categoryViewModel.SelectionState == Dymbrary.Models.ESelectionState.Selected
                                                        && categoryViewModel != viewModel)
                                                    {
                                                        categoryViewModel.SelectionState = Dymbrary.Models.ESelectionState.NotSelected;
                                                    }
                                                }); 
                                    });

                        viewModel.SelectionState = Dymbrary.Models.ESelectionState.Selected;
                    }
                }

                e.Handled = true;
            }
        }

        public override void ManipulationStarting(ManipulationStartingEventArgs e)
        {
            if(!_isAnimating)
            {
                // Measuring against the main window keeps translations stable while the strip
                // itself moves.
                e.ManipulationContainer = Application.Current.MainWindow;

                // Baseline for this gesture; every delta and threshold compares against it.
                _originTranslate = _translate.X;

                _horizontalMove = true;

                _currentCategory = UI.GetChildOfType<CategoryView>(ItemsControl.ItemContainerGenerator.ContainerFromItem(Data.CurrentCategory));

                e.Handled = true;
            }
        }

        public override void ManipulationInertia(ManipulationInertiaStartingEventArgs e)
        {
            e.Handled = true;
        }

        public override void ManipulationCompleted(ManipulationCompletedEventArgs e)
        {
            if(_horizontalMove == false)
                return;

            // Only a strip that moved from its X baseline scrolls; a tap leaves it in place.
            if(Math.Abs(_translate.X - _originTranslate) > 0.1)
            {
                if(Data.Categories != null && Data.CurrentCategory != null)
                {
                    var i = Data.Categories.IndexOf(Data.CurrentCategory);

                    if(_translate.X - _originTranslate > _threshold)
                    {
                        ScrollToIndex(i - 1);
                    }
                    else if(_translate.X - _originTranslate < -_threshold)
                    {
                        ScrollToIndex(i + 1);
                    }
                    else
                    {
                        ScrollToIndex(i);
                    }

                    // Clears the flag on the category the drag started on, the one whose tiles
                    // ManipulationDelta marked; ScrollToIndex has already switched the current one.
                    foreach(var appModel in Data.Categories[i].Applications)
                    {
                        appModel.IsManipulated = false;
                    }
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// Scroll the Categories to the applicable index.
        /// </summary>
        /// <param name="index">The index</param>
        public override void ScrollToIndex(int index)
        {
            var tempFrom = _translate.Clone();

            if(Data.Categories != null)
            {
                // Clamps into range, so edge swipes stay on the first or last category; an empty
                // list would make the index -1.
                index = Math.Min(Math.Max(0, index), Data.Categories.Count - 1);
                // Page i sits at X = -i·_offset; e.g. index 2 with _offset 400 gives -800.
                _translate = new TranslateTransform(0 - (index * _offset), 180);
                (ItemsControl.RenderTransform as TransformGroup).Children[0] = _translate;

                if(Data.CurrentCategory != null)
                {
                    // Deselect and disable the old category before switching, then enable the new
                    // one, so only one is active.
                    Data.CurrentCategory.SelectionState = Dymbrary.Models.ESelectionState.NotSelected;
                }

                if(Data.CurrentCategory != null)
                {
                    Data.CurrentCategory.Disable();
                }

                Data.CurrentCategory = Data.Categories[index];

                if(Data.CurrentCategory != null)
                {
                    Data.CurrentCategory.Enable();
                }
            }

            if(Data.CurrentCategory != null)
            {
                Data.CurrentCategory.SelectionState = Dymbrary.Models.ESelectionState.Selected;
            }

            // Cleared by the animation's completion callback; until then ManipulationDelta and
            // ManipulationStarting ignore input.
            _isAnimating = true;
            UI.AnimateTranslation(tempFrom, _translate, 0.50, new QuarticEase
            {
                EasingMode = EasingMode.EaseOut
            }, ItemsControl, () => { _isAnimating = false; });

            // Set after the clamp, so _currentIndex always matches the clamped index.
            _currentIndex = index;

            OnCheckArrowRequested();
        }

        public override void Dispose()
        {
            Data = null;
            ItemsControl = null;

            _translate = null;
            _currentCategory = null;
        }

        #endregion
    }
}
