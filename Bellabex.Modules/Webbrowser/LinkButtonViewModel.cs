/*
 * Describes one link button: its target Url and image, and a lazily created TouchCommand that
 * hands Url to whatever callback OnTouchProcess holds. BelongTo tells whether a page address falls
 * under this link.
 */
using Dymbrary.ViewModels;
using System;

namespace Bellabex.Modules.Webbrowser
{
    public class LinkButtonViewModel : BaseViewModel
    {
        #region Fields
        private string _imageSource;
        private string _url;
        /// <summary>
        /// Set by the owner; while it is null, touching the button does nothing.
        /// </summary>
        public Action<string> OnTouchProcess;
        private RelayCommand<object> _touchCommandHandler;
        #endregion

        #region Properties

        public string ImageSource
        {
            get { return _imageSource; }
            set
            {
                _imageSource = value;
                OnPropertyChanged(()=>ImageSource);
            }
        }

        public string Url
        {
            get { return _url; }
            set
            {
                // Equal values are ignored, so no change notification is raised for them.
                if (_url == value) return;
                _url = value;
                OnPropertyChanged(()=>Url);
            }
        }

        #endregion

        public LinkButtonViewModel(string url, string imagePath)
        {
            Url = url;
            ImageSource = imagePath;
        }

        public RelayCommand<object> TouchCommand
        {
            get
            {
                // Created on first read and reused after that; a value assigned through the setter
                // replaces it.
                return _touchCommandHandler ?? (_touchCommandHandler = new RelayCommand<object>(TouchCommandFunction));
            }
            set
            {
                _touchCommandHandler = value;
                OnPropertyChanged(() => TouchCommand);
            }
        }

        private void TouchCommandFunction(object notUsed)
        {
            if(OnTouchProcess != null)
                OnTouchProcess(Url);
        }

        public bool BelongTo(string webUrl)
        {
            // A substring test: any non-null webUrl containing Url counts, so Url "abc" matches
            // "xabcx". A null webUrl gives false.
            if (webUrl != null && webUrl.Contains(Url))
                return true;
            return false;
        }
    }
}
