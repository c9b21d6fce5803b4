/*
 * Holds the media list for a gallery module, with its localized name, its menu icon and the state
 * bound by the gallery view. It keeps two independent positions. SelectedItemIndex is written by
 * the view; it sets the thumbnail arrow flags and picks the media sent in the display event.
 * CurrentPhotoNumber wraps around and drives the PreviousPhoto and NextPhoto addresses. Both use a
 * photo count captured once in the constructor, and display events go through a Prism event
 * aggregator that is supplied through SetEventAggregator after construction.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Dymbrary.Localization;
using Dymbrary.ViewModels;
using Bellabex.Modules.Dysplay.VideoPlayer;
using Prism.Commands;
using Prism.Events;

namespace Bellabex.Modules.Dysplay.ProductSheet
{
    public class GalleryViewModel : BaseViewModel, IDysplayModule
    {
        /// <summary>
        /// Protected so PdfViewModel can publish through it; null until SetEventAggregator is
        /// called.
        /// </summary>
        protected IEventAggregator _eventAggregator;

        private ICommand _zoomCommand;
        public ICommand ZoomCommand
        {
            get { return _zoomCommand; }
            set { _zoomCommand = value;}
        }
        
        private ObservableCollection<MediaModel> _photos;

        private DymediaElementViewModel _dymediaElementViewModel;
        private bool _isArrowThumbnailVisible;
        private bool _isArrowTopThumbnailEnabled;
        private bool _isArrowBottomThumbnailEnabled;

        private bool _isArrowVisible;
        public bool IsArrowVisible
        {
            // Computed from the photo count, so it is true only with two or more items; the setter
            // only stores a field and raises change notification.
            get { return _photos.Count>1; }
            set
            {
                _isArrowVisible = value;
                OnPropertyChanged("IsArrowVisible");
            }
        }

        public bool IsArrowThumbnailVisible
        {
            // True only with more than four items.
            get { return _photos.Count > 4; }
            set
            {
                _isArrowThumbnailVisible = value;
                OnPropertyChanged("IsArrowThumbnailVisible");
            }
        }

        public bool IsArrowTopThumbnailEnabled
        {
            get { return _isArrowTopThumbnailEnabled; }
            set
            {
                _isArrowTopThumbnailEnabled = value;
                OnPropertyChanged("IsArrowTopThumbnailEnabled");
            }
        }

        public bool IsArrowBottomThumbnailEnabled
        {
            get { return _isArrowBottomThumbnailEnabled; }
            set
            {
                _isArrowBottomThumbnailEnabled = value;
                OnPropertyChanged("IsArrowBottomThumbnailEnabled");
            }
        }

        /// <summary>
        /// Starts at -1, no selection, until the view writes an index.
        /// </summary>
        private int _selectedItemIndex = -1;

        public int SelectedItemIndex
        {
            get { return _selectedItemIndex; }
            set
            {
                // The flags are recomputed only on an actual change. Index 0 enables the top
                // arrow, the last index (_photoCount - 1) the bottom one, and any other index
                // neither; with one photo, 0 takes the first branch. With no photos, -1 equals
                // _photoCount - 1 and enables the bottom arrow.
                if (_selectedItemIndex != value)
                {
                    _selectedItemIndex = value;

                    if (value == 0)
                    {
                        IsArrowTopThumbnailEnabled = true;
                        IsArrowBottomThumbnailEnabled = false;
                    }
                    else if (value == _photoCount-1)
                    {
                        IsArrowTopThumbnailEnabled = false;
                        IsArrowBottomThumbnailEnabled = true;
                    }
                    else
                    {
                        IsArrowTopThumbnailEnabled = false;
                        IsArrowBottomThumbnailEnabled = false;
                    }
                }
            }
        }

        public ObservableCollection<MediaModel> Photos
        {
            get { return _photos; }
            set
            {
                _photos = value;
                OnPropertyChanged("Photos");
            }
        }
        
        private StreamGeometry _icon;
        public StreamGeometry Icon
        {
            get { return _icon; }
            set
            {
                _icon = value;
                OnPropertyChanged("Icon");
            }
        }

        /// <summary>
        /// A null list gives an empty Photos and a photo count of zero. The initial arrow state
        /// matches index 0: top enabled, bottom disabled.
        /// </summary>
        public GalleryViewModel(List<MediaModel> medias)
        {
            if (medias != null) {
                Photos = new ObservableCollection<MediaModel>(medias);
                // The count is taken from the list here and nowhere else, so later changes to
                // Photos do not reach it.
                _photoCount = medias.Count;
            } else {
                Photos = new ObservableCollection<MediaModel>();
            }
            _currentPhoto = 0;

            Name = Dysplay.Modules_Gallery;
            // FindResource throws if the key is absent; the as-cast gives null if the resource is
            // of another type.
            Icon = Application.Current.FindResource(new ComponentResourceKey(typeof(GalleryView),"GalleryMenuIcon")) as StreamGeometry;
            
            // Keeps Name in the current language; the handler is virtual so derived modules can
            // supply their own name.
            ResourceManagerService.LocaleChanged += OnLocaleChanged;

            ZoomCommand = new DelegateCommand(OnZoom);

            IsArrowTopThumbnailEnabled = true;
            IsArrowBottomThumbnailEnabled = false;
        }

        private void OnZoom()
        {
            SendDisplayEvent();
        }

        public void SetEventAggregator(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        protected virtual void OnLocaleChanged(object s, LocaleChangedEventArgs e)
        {
            Name = Dysplay.Modules_Gallery;
        }
        public void Refresh()
        {
            // An empty property name is the convention WPF bindings read as every property having
            // changed.
            OnPropertyChanged("");
        }

        private int _currentPhoto;
        private int _photoCount;
        private bool _zoomVisibility;

        public Uri PreviousPhoto
        {
            get
            {
                // Wraps to the last photo from the first: with 3 photos and current 0 this is
                // index 2.
                if (_currentPhoto < 1) return GetPhoto(_photoCount-1);
                else return GetPhoto(_currentPhoto - 1);
            }
        }

        public Uri NextPhoto
        {
            get
            {
                // Wraps to the first photo after the last: with 3 photos and current 2 this is
                // index 0.
                if (_currentPhoto >= _photoCount-1) return GetPhoto(0);
                else return GetPhoto(_currentPhoto + 1);
            }
        }


        public int CurrentPhotoNumber
        {
            get { return _currentPhoto; }
            set
            {
                // Out-of-range values wrap instead of being rejected: with 3 photos, 3 becomes 0
                // and -1 becomes 2. The previous and next addresses are notified because they are
                // computed from this value.
                if (value >= _photoCount)_currentPhoto = 0;
                else if (value < 0) _currentPhoto = _photoCount - 1;
                else _currentPhoto = value;
                OnPropertyChanged("PreviousPhoto");
                OnPropertyChanged("NextPhoto");
                OnPropertyChanged("CurrentPhotoNumber");
            }
        }
        private Uri GetPhoto(int index)
        {
            // Returns null while _currentPhoto lies outside 0 to _photoCount - 1, as with no
            // photos. The single-string Uri constructor throws on a MediaPath that is not an
            // absolute URI.
            if (_currentPhoto < 0 || _currentPhoto >= _photoCount)
            {
                return null;
            }
            else return new Uri(_photos[index].MediaPath);
        }

        public DymediaElementViewModel ElementViewModel
        {
            get { return _dymediaElementViewModel; }
            set
            {
                _dymediaElementViewModel = value;
                OnPropertyChanged(nameof(ElementViewModel));
            }
        }

        public void SelectNextPhoto()
        {
            // The setter's wrap-around takes the last photo back to the first.
            CurrentPhotoNumber = CurrentPhotoNumber+1;
        }

        public void SelectPreviousPhoto()
        {
            CurrentPhotoNumber = CurrentPhotoNumber-1;
        }

        private string _name;

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        public void SendDisplayEvent()
        {
            // Nothing is published until SetEventAggregator has supplied an aggregator, nor while no
            // item is selected. The media sent is the one at SelectedItemIndex.
            if(_eventAggregator!=null && SelectedItemIndex >= 0)
            _eventAggregator.GetEvent<Events.DisplayImageEvent>().Publish(new Events.DisplayImageEventArgs {Sender = this, Media = Photos[SelectedItemIndex]});
                
        }
    }
}
