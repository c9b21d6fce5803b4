/*
 * Backs the settings screen where categories and their programs are created and deleted within the
 * program and category limits of the current license rights. GetData pulls the editor's data and
 * the category list from DataWrapper, initializes every category in parallel and selects the
 * first. UnLoad, also run by Close, unloads the editor and drops the list, so GetData must run
 * again before the add and delete commands use Categories. New programs get a folder name derived
 * from the current Unix time, made unique across all categories. The editor receives each newly
 * added program, and it receives the current category when ApplicationChangedCommand fires.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Launcher.Core.DataManagers;
using Launcher.Core.Events;
using Launcher.Core.Helpers;
using Launcher.Core.Models;
using Launcher.Core.ViewModels.UiElements;
using Prism.Commands;
using Dymbrary.Localization;
using Dymbrary.UiElements;
using Launcher.Core.Resources;
using Dymbrary.Utils;

namespace Launcher.Core.ViewModels.MainScreens
{
    public class ApplicationSettingViewModel : AbstractRegion
    {
        #region Attributs
        private string _newCategoryName;
        private bool _isNameEditable;

        private CategoryViewModel _currentCategory;
        private ApplicationEditorViewModel _editorViewModel;

        private ObservableCollection<CategoryViewModel> _categories; 
        #endregion Attributs

        #region Properties

        public string NewCategoryName
        {
            get { return _newCategoryName; }
            set
            {
                _newCategoryName = value;
                OnPropertyChanged("NewCategoryName");
            }
        }

        public bool IsNameEditable
        {
            get { return _isNameEditable; }
            set
            {
                _isNameEditable = value;
                OnPropertyChanged("IsNameEditable");
            }
        }

        public CategoryViewModel CurrentCategory
        {
            get { return _currentCategory; }
            set
            {
                _currentCategory = value;
                OnPropertyChanged("CurrentCategory");
            }
        }

        public ApplicationEditorViewModel EditorViewModel
        {
            get { return _editorViewModel; }
            set
            {
                _editorViewModel = value;
                OnPropertyChanged("EditorViewModel");
            }
        }

        public ObservableCollection<CategoryViewModel> Categories
        {
            get { return _categories; }
            set
            {
                _categories = value;
                OnPropertyChanged("Categories");
            }
        }

        public ICommand AddCategoryCommand { get; set; }
        public ICommand EditNameCommand { get; set; }
        public ICommand AddApplicationCommand { get; set; }
        public ICommand DeleteAllCommand { get; set; }
        public ICommand ApplicationChangedCommand { get; set; }

        #endregion Properties

        public ApplicationSettingViewModel()
        {
            EditorViewModel = new ApplicationEditorViewModel();
            AddCategoryCommand = new DelegateCommand(OnAddCategory);
            EditNameCommand = new DelegateCommand(OnEditName);
            AddApplicationCommand = new DelegateCommand(OnAddApplication);
            DeleteAllCommand = new DelegateCommand(OnDeleteAll);
            ApplicationChangedCommand = new DelegateCommand(OnApplicationChanged);

            Name = LocalizableStrings.Settings_Applications.ToUpper();

            ResourceManagerService.LocaleChanged += OnLocaleChanged;
        }

        private void OnApplicationChanged()
        {
            EditorViewModel.SelectedCategory = CurrentCategory;
        }

        private void OnLocaleChanged(object s, LocaleChangedEventArgs e)
        {
            Name = LocalizableStrings.Settings_Applications.ToUpper();
        }

        private void OnDeleteAll()
        {
            // Deletes the whole current category, not only its programs, once the user answers
            // Yes; any other answer changes nothing.
            var msg = DymMessageBox.Show(LocalizableStrings.MessageBox_Categorie, LocalizableStrings.MessageBox_Title, MessageBoxButton.YesNo);
            if (msg == MessageBoxResult.Yes)
            {
                // Always takes index 0, so the loop ends only when each pass's deletion takes that
                // item out of the collection.
                while (CurrentCategory.Applications.Count > 0)
                {
                    var app = CurrentCategory.Applications[0];
                    DataWrapper.DeleteApplication(CurrentCategory, app);
                    app.Dispose();
                }
                // The editor is cleared before the category goes, and the first remaining
                // category, or null when none is left, becomes current.
                EditorViewModel.CurrentApplication = null;
                CurrentCategory.Applications.Clear();
                Categories.Remove(CurrentCategory);
                CurrentCategory = Categories.Count > 0 ? Categories[0] : null;
            }
        }

        private void OnAddApplication()
        {
            // The limit is per category: the count compared is the current category's programs,
            // not the total.
            if (CurrentCategory.Applications.Count < DataWrapper.LauncherRights.RightDetail.ProgramLimit)
            {
                var application = new ApplicationViewModel();
                var nameFolder = Common.UnixTimeNow().ToString();
                var exist = false;
                var totalApplication = 0;

                foreach (var categoryViewModel in Categories)
                {
                    totalApplication += categoryViewModel.Applications.Count;
                }

                // Makes the name unique by appending 'd' while any program in any category already
                // uses it. For example, if 1700000000 and 1700000000d are taken, the third pass
                // finds 1700000000dd free. The passes are capped at the total program count n,
                // which is enough because n programs can block at most n names; with no programs
                // the loop doesn't run.
                for (var i = 0; i < totalApplication; i++)
                {
                    exist = false;
                    foreach (var categoryViewModel in Categories)
                    {
                        foreach (var applicationViewModel in categoryViewModel.Applications)
                        {
                            if (applicationViewModel.Model.NameFolder == nameFolder)
                                exist = true;
                        }
                    }
                    if (!exist)
                        break;

                    nameFolder = nameFolder + "d";
                }

                application.Model.NameFolder = nameFolder;
                CurrentCategory.Applications.Add(application);
                // Added to the category before Initialize, and then handed to the editor for its
                // details.
                application.Initialize();
                EditorViewModel.CurrentApplication = application;
            }
            else
            {
                var popEv = new PopupEventArgs();
                popEv.Message = LocalizableStrings.App_Add_LicenceLimit;
                // The popup background is parsed from a hex colour string; the popup itself is
                // shown by whatever listens for PopupEvent.
                popEv.Background = (SolidColorBrush) new BrushConverter().ConvertFrom("#99FFFFFF");
                LauncherAggregator.Instance.GetEvent<PopupEvent>().Publish(popEv);
            }

            // Queued at Render priority in both branches, so keyboard focus is cleared on the UI
            // thread after this handler returns.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render, (Action)Keyboard.ClearFocus);
        }

        public void UnLoad()
        {
            // A second call, or one before GetData, does nothing.
            if (Categories == null) return;

            EditorViewModel.Unload();
            Categories = null;
        }

        private void OnEditName()
        {
            IsNameEditable = !IsNameEditable;
        }

        public void GetData()
        {
            EditorViewModel.GetData();
            
            Categories = DataWrapper.CategoryViewModels;

            if (Categories != null)
            {
                // Blocks until every category, and through it each of its programs, has
                // initialized.
                Parallel.For(0, Categories.Count, index =>
                {
                    var category = Categories[index];
                    category.Initialize();
                });

                // The editor starts with no program; the first category is selected only if there
                // is one, otherwise CurrentCategory keeps its previous value.
                EditorViewModel.CurrentApplication = null;
                if (Categories.Count > 0)
                    CurrentCategory = Categories[0];
            }
        }

        private void OnAddCategory()
        {
            if (Categories.Count < DataWrapper.LauncherRights.RightDetail.CategoryLimit)
            {
                if (string.IsNullOrEmpty(NewCategoryName))
                    NewCategoryName = LocalizableStrings.NewCat_Name;
                var cat = new CategoryViewModel();
                // The id is the local time to the second, as a 14-digit year-to-second string.
                cat.Model.CategoryId = DateTime.Now.ToString("yyyyMMddHHmmss");
                cat.Model.Name = NewCategoryName;
                // Initialized before it joins the list, and the name box is emptied afterwards so
                // the next category starts from the default again.
                cat.Initialize();
                Categories.Add(cat);
                NewCategoryName = "";
                CurrentCategory = cat;
            }
            else
            {
                var popEv = new PopupEventArgs();
                popEv.Message = LocalizableStrings.Cat_Add_LicenceLimit;
                popEv.Background = (SolidColorBrush) new BrushConverter().ConvertFrom("#99FFFFFF");
                LauncherAggregator.Instance.GetEvent<PopupEvent>().Publish(popEv);
            }

            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render, (Action)Keyboard.ClearFocus);
        }

        public override void Close()
        {
            UnLoad();
        }
    }
}
