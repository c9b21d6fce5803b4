/*
 * A launcher category with a directory, a sort order, an id and one name per language. Name reads
 * and writes only the entry for GlobalSettings' current language. The IDataErrorInfo indexer flags
 * a missing name for that language. Initialize subscribes to the static LocaleChanged event so
 * that bindings re-read every property after a language switch, and Dispose must be called to
 * unsubscribe.
 */
#region Using Directives

using Dymbrary.Models;
using Dymbrary.Localization;
using Launcher.Core.DataManagers;
using Launcher.Core.Resources;

using System.ComponentModel;
using System.Collections.Generic;

#endregion

namespace Launcher.Core.Models
{

    public class CategoryModel : BaseModel, IDataErrorInfo
    {
        #region Fields

        private string _directory;

        private bool _isBellabex;

        private int _order;

        private string _categoryId;

        private Dictionary<ELanguage, string> _localizedName;

        #endregion

        #region Properties

        public string Directory
        {
            get { return _directory; }
            set
            {
                _directory = value;
                OnPropertyChanged("Directory");
            }
        }

        public bool IsBellabex
        {
            get { return _isBellabex; }
            set
            {
                _isBellabex = value;
                OnPropertyChanged("IsBellabex");
            }
        }

        /// <summary>
        /// Unlike the other properties, Order and CategoryId raise no change notification, so
        /// bindings will not see later changes.
        /// </summary>
        public int Order
        {
            get { return _order; }
            set { _order = value; }
        }

        public string CategoryId
        {
            get { return _categoryId; }
            set { _categoryId = value; }
        }

        public Dictionary<ELanguage, string> LocalizedName
        {
            get { return _localizedName; }
            set 
            { 
                _localizedName = value;
                OnPropertyChanged("LocalizedName");
            }
        }

        public string Name
        {
            get
            {
                // Gives null when the current language has no entry, so a category named in one
                // language shows no name after a switch to another.
                return LocalizedName.ContainsKey(GlobalSettings.Instance.CurrentLanguage) ? LocalizedName[GlobalSettings.Instance.CurrentLanguage] : null;
            }

            // Adds or replaces only the current language's entry and leaves the names for other
            // languages untouched; LocalizedName must not be null, since both accessors call into
            // it.
            set
            {
                if (this.LocalizedName.ContainsKey(GlobalSettings.Instance.CurrentLanguage))
                {
                    this.LocalizedName[GlobalSettings.Instance.CurrentLanguage] = value;
                }
                else
                {
                    this.LocalizedName.Add(GlobalSettings.Instance.CurrentLanguage, value);
                }
         
                OnPropertyChanged("Name");
            }
        }

        #endregion

        #region Constructors

        public CategoryModel()
        {
            this._localizedName = new Dictionary<ELanguage, string>();
        }

        #endregion

        #region Event Handlers

        private void OnLocaleChanged(object sender, LocaleChangedEventArgs e)
        {
            // An empty property name tells WPF bindings that all properties changed, so Name is
            // re-read for the new language.
            OnPropertyChanged("");
        }

        #endregion

        #region Methods

        /// <summary>
        /// Each call adds one more subscription to the static event, which keeps this model
        /// referenced until Dispose removes it.
        /// </summary>
        public void Initialize()
        {
            ResourceManagerService.LocaleChanged += OnLocaleChanged;
        }

        public void Dispose()
        {
            ResourceManagerService.LocaleChanged -= OnLocaleChanged;
        }

        #endregion

        #region IDataErrorInfo Members

        public string this[string columnName]
        {
            get
            {
                string result = null;
                switch(columnName)
                {
                    case "Name":
                        // Null and empty both fail, so a category with no entry for the current
                        // language is reported invalid.
                        if(string.IsNullOrEmpty(Name))
                            result = LocalizableStrings.CatDataVal_Name;
                        break;
                }
                return result;
            }
        }

        public string Error
        {
            // Never reports an object-level error; validation happens only per property, through
            // the indexer.
            get { return null; }
        }

        #endregion
    }
}
