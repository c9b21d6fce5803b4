/*
 * Lookless settings screen for editing applications. Applying its template queues
 * ViewModel.GetData at Loaded priority and wires the HitBox element and the application list's
 * ScrollViewer. Tapping or clicking either one clears keyboard focus and closes the editor by
 * nulling CurrentApplication. Unloading calls Dispose, which detaches the handlers and releases
 * the lists' sources and the DataContext.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows.Threading;
using Dymbrary.UiElements.DataLists;
using Dymbrary.Utils;
using Launcher.Core.ViewModels.MainScreens;

// ReSharper disable once CheckNamespace
namespace Launcher.Core.Views.MainScreens
{
    public class ApplicationSettingView : Control, IDisposable
    {
        private Rectangle _hitBox;
        private ScrollViewer _scrollViewer;
        private ItemsList _applicationList;
        private ItemsList _categoriesList;

	    public ApplicationSettingViewModel ViewModel
	    {
			get { return (ApplicationSettingViewModel)DataContext; }
			set { DataContext = value; }
	    }

		#region CONSTRUCTOR
		static ApplicationSettingView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ApplicationSettingView), new FrameworkPropertyMetadata(typeof(ApplicationSettingView)));
        }

        #endregion CONSTRUCTOR

        #region METHODS
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

	        Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded, new Action(() => { ViewModel.GetData(); }));
			Unloaded += OnUnloaded;

			_hitBox = Template.FindName("HitBox", this) as Rectangle;
	        if (_hitBox != null)
	        {
		        _hitBox.TouchUp += (sender, args) => HitBox_OnTouchUp();
		        _hitBox.MouseLeftButtonUp += (sender, args) => HitBox_OnTouchUp();
	        }

			var applicationList = Template.FindName("ApplicationList", this) as ItemsList;
			// The ScrollViewer is created inside the list's own template, so the lookup waits
			// until ApplicationIdle, when the list's visual tree has been built.
			applicationList?.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() =>
			{
				_scrollViewer = UI.GetChildOfType<ScrollViewer>(applicationList);
				if (_scrollViewer != null)
				{
					// With a null background, only the scroll viewer's content takes hits, so taps
					// on empty space reach the handlers below that close the editor.
					_scrollViewer.Background = null;
					_scrollViewer.TouchUp += (sender, args) => HitBox_OnTouchUp();
					_scrollViewer.MouseLeftButtonUp += (sender, args) => HitBox_OnTouchUp();
					_scrollViewer.ManipulationBoundaryFeedback += UIElement_OnManipulationBoundaryFeedback;
				}
			}));


			_applicationList = Template.FindName("ApplicationList", this) as ItemsList;

			_categoriesList = Template.FindName("CategoriesList", this) as ItemsList;
        }

		private void HitBox_OnTouchUp()
		{
			Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render, new Action(Keyboard.ClearFocus));
			ViewModel.EditorViewModel.CurrentApplication = null;
		}

		private void UIElement_OnManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
		{
			//inhibits the bounce animation on scrollbar
			e.Handled = true;
		}

		private void OnUnloaded(object sender, RoutedEventArgs e)
        {
			Dispose();
		}

	    /// <summary>
	    /// The Unloaded handler is removed first, so a later unload cannot run this again. The
	    /// cleanup runs only when called on the control's own dispatcher thread. The HitBox
	    /// handlers are lambdas and stay attached.
	    /// </summary>
	    public void Dispose()
	    {
		    Unloaded -= OnUnloaded;

			if (Dispatcher.CheckAccess())
			{
				Dispatcher.Invoke(() =>
				{
					if (_scrollViewer != null)
					{
						_scrollViewer.ManipulationBoundaryFeedback -= UIElement_OnManipulationBoundaryFeedback;
					}

					if (_applicationList != null)
					{
						_applicationList.RenderTransform = null;
						_applicationList.ItemsSource = null;
					}

					_applicationList = null;

					if (_categoriesList != null)
					{
						_categoriesList.RenderTransform = null;
						_categoriesList.ItemsSource = null;
					}

					_categoriesList = null;

					// Clearing DataContext drops the view model; HitBox_OnTouchUp reads ViewModel
					// and expects it to be set.
					ViewModel = null;
				});
			}
		}
		#endregion METHODS
	}
}
