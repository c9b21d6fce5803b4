/*
 * Backs the editor panel for a single launcher application, with CurrentApplication as the item
 * being edited; setting it to null closes the editor (Exit, Delete, and the settings view's hit
 * box). Prism commands created in the constructor drive deleting, saving, picking files and moving
 * the item between categories. GetData and Unload attach and release the shared category list from
 * DataWrapper. Saving is validated by SaveHelper, and the outcome is published as a popup through
 * LauncherAggregator.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Dymbrary.UiElements;
using System.Windows.Media;
using Dymbrary.ViewModels;
using Launcher.Core.DataManagers;
using Launcher.Core.Events;
using Launcher.Core.Helpers;
using Launcher.Core.Resources;
using Microsoft.Win32;
using Prism.Commands;
using Application = System.Windows.Application;
using BrushConverter = System.Windows.Media.BrushConverter;
using MessageBox = System.Windows.MessageBox;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxResult = System.Windows.MessageBoxResult;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;

namespace Launcher.Core.ViewModels.UiElements
{
	/// <summary>
	/// The *NotFilled flags are meant for binding to field highlights; OnSave sets them after a
	/// failed save.
	/// </summary>
	public class ApplicationEditorViewModel : BaseViewModel
	{
		#region Property

		private CategoryViewModel _selectedCategory;
		public CategoryViewModel SelectedCategory
		{
			get { return _selectedCategory; }
			set { _selectedCategory = value; OnPropertyChanged("SelectedCategory"); }
		}

        private ApplicationViewModel _currentApplication;
	    public ApplicationViewModel CurrentApplication
        {
            get { return _currentApplication; }
            set { _currentApplication = value; OnPropertyChanged("CurrentApplication"); }
        }

        private ObservableCollection<CategoryViewModel> _categories;
        public ObservableCollection<CategoryViewModel> Categories
        {
            get { return _categories; }
            set { _categories = value; OnPropertyChanged("Categories"); }
        }

	    private bool _nameNotFilled;
	    public bool NameNotFilled
	    {
		    get { return _nameNotFilled; }
		    set { _nameNotFilled = value; OnPropertyChanged("NameNotFilled"); }
	    }

	    private bool _pictureNotFilled;
	    public bool PictureNotFilled
	    {
		    get { return _pictureNotFilled; }
		    set { _pictureNotFilled = value; OnPropertyChanged("PictureNotFilled"); }
	    }

		private bool _descrNotFilled;
		public bool DescrNotFilled
		{
			get { return _descrNotFilled; }
			set { _descrNotFilled = value; OnPropertyChanged("DescrNotFilled"); }
		}

		private bool _picNotFilled;
		public bool PicNotFilled
		{
			get { return _picNotFilled; }
			set { _picNotFilled = value; OnPropertyChanged("PicNotFilled"); }
		}

		private bool _exeNotFilled;
		public bool ExeNotFilled
		{
			get { return _exeNotFilled; }
			set { _exeNotFilled = value; OnPropertyChanged("ExeNotFilled"); }
		}
		#endregion

		#region Commands

		public ICommand SelectPictureCommand { get; set; }
		public ICommand SelectExeCommand { get; set; }
		public ICommand SaveCommand { get; set; }
        public ICommand ExitCommand { get; set; }
        public ICommand DeleteCommand { get; set; }
        public ICommand CategoryChangedCommand { get; set; }

		#endregion

		#region Constructor

		public ApplicationEditorViewModel()
		{
            SelectPictureCommand = new DelegateCommand<object>(OnSelectPicture);
			SelectExeCommand = new DelegateCommand(OnSelectExe);
			SaveCommand = new DelegateCommand(OnSave);
		    ExitCommand = new DelegateCommand(OnExit);
		    DeleteCommand = new DelegateCommand(OnDelete);
		    CategoryChangedCommand = new DelegateCommand(OnCategoryChanged);
		}

	    #endregion

		#region Methods

		/// <summary>
		/// Nothing is deleted unless the user answers Yes; after deletion the editor is closed by
		/// clearing CurrentApplication.
		/// </summary>
		private void OnDelete()
		{
			if (DymMessageBox.Show(LocalizableStrings.MessageBox_Application, LocalizableStrings.MessageBox_Title,
				MessageBoxButton.YesNo) == MessageBoxResult.Yes)
			{
				DataWrapper.DeleteApplication(CurrentApplication);
				CurrentApplication = null;
			}
		}

		private void OnExit()
		{
			CurrentApplication = null;
		}

		/// <summary>
		/// Finds the category whose Applications currently holds the edited item and moves the item
		/// into SelectedCategory. For example, an item found in category A while B is selected is
		/// removed from A and added to B. Nothing happens if it is found in no category or is
		/// already in the selected one.
		/// </summary>
		private void OnCategoryChanged()
		{
			if (Categories == null || SelectedCategory == null)
			{
				return;
			}

            CategoryViewModel oldCate = null;
            foreach (var cat in Categories)
            {
                if (cat.Applications.Contains(CurrentApplication))
                {
                    oldCate = cat;
                    break;
                }
            }

            if (oldCate != null && oldCate != SelectedCategory)
            {
                // The application collections are bound to lists, so they are changed on the UI
                // dispatcher. The properties are read into locals inside the delegate, so the move
                // uses their values at that moment.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    var app = CurrentApplication;
                    var cat = SelectedCategory;

                    oldCate.Applications.Remove(app);
                    cat.Applications.Add(app);
                });
            }
		}

	    /// <summary>
	    /// The popup is translucent dark by default and turns translucent green on success. On
	    /// failure the message is the error text returned by SaveHelper.CanSave.
	    /// </summary>
	    private void OnSave()
	    {
			var popupColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#99000000");
			string error;
		    if (SaveHelper.CanSave(CurrentApplication, out error))
		    {
			    popupColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#99a2be4b");
			    error = LocalizableStrings.AppSave_Success;
		    }
		    else
		    {
			    // The field flags are recomputed only when saving fails, and this branch reads
			    // CurrentApplication.Model, so it expects an application to be loaded.
			    PicNotFilled = string.IsNullOrEmpty(CurrentApplication.Model.PictureLinePath);
			    NameNotFilled = string.IsNullOrEmpty(CurrentApplication.Model.Name);
			    DescrNotFilled = string.IsNullOrEmpty(CurrentApplication.Model.Description);
			    ExeNotFilled = string.IsNullOrEmpty(CurrentApplication.Model.AppPath);
		    }

		    LauncherAggregator.Instance.GetEvent<PopupEvent>()
				.Publish(new PopupEventArgs
			    {
				    Message = error,
				    Background = popupColor,
				    ActiveTime = 5
			    });
		}

        /// <summary>
        /// The command parameter picks the target: "Line" sets the line picture and "Grid" sets the
        /// grid picture. Any other tag, a cancelled dialog or no loaded application leaves the
        /// model unchanged.
        /// </summary>
        private void OnSelectPicture(object obj)
        {
            var tag = obj as string;

            var openFileDialog = new OpenFileDialog();
            openFileDialog.DefaultExt = ".jpg";
            openFileDialog.Filter = "Image files (*.jpg,*.jpeg,*.png,*.bmp)|*.jpg;*.jpeg;*.png;*.bmp|All files (*.*)|*.*";

            bool? result = openFileDialog.ShowDialog();

            if (result == true && CurrentApplication != null)
            {
                switch (tag)
                {
                    case "Line":
                        CurrentApplication.Model.PictureLinePath = openFileDialog.FileName;
                        break;
                    case "Grid":
                        CurrentApplication.Model.PictureGridPath = openFileDialog.FileName;
                        break;
                }
            }
            // Keyboard focus is cleared at Render priority once the dialog has closed, so no text
            // box keeps focus after the selection.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render, new Action(Keyboard.ClearFocus));
        }

		/// <summary>
		/// A cancelled dialog or no loaded application leaves AppPath unchanged; the filter also
		/// accepts .lnk shortcuts.
		/// </summary>
		private void OnSelectExe()
		{
			var openFileDialog = new OpenFileDialog();
			openFileDialog.DefaultExt = ".exe";
			openFileDialog.Filter = "Executable files (*.exe;*.lnk)|*.exe;*.lnk|All files (*.*)|*.*";

			bool? result = openFileDialog.ShowDialog();

			if (result == true && CurrentApplication != null)
			{
				CurrentApplication.Model.AppPath = openFileDialog.FileName;
			}
			Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render, new Action(Keyboard.ClearFocus));
		}

		/// <summary>
		/// Categories refers to the collection held by DataWrapper, so moves made in
		/// OnCategoryChanged change that shared data.
		/// </summary>
		public void GetData()
		{
			Categories = DataWrapper.CategoryViewModels;
		}

		/// <summary>
		/// Releases the shared category list and closes the editor when the screen goes away.
		/// </summary>
		public void Unload()
		{
			Categories = null;
			CurrentApplication = null;
			SelectedCategory = null;
		}
		#endregion
	}
}
