/*
 * Holds bindable state for a media player. That state is a media state with derived playing,
 * paused and stopped flags, plus volume, mute, progress, and image and media source strings. It
 * also offers commands for a player template to bind. MediaState is the single source for the
 * derived flags, and only code in this assembly can change it. Each property setter raises change
 * notification, and the mute command toggles Mute.
 */
using System;
using System.Windows.Controls;
using System.Windows.Threading;
using Dymbrary.ViewModels;
using Prism.Commands;
using System.Windows.Input;

namespace Bellabex.Modules.Dysplay.VideoPlayer {
    public class DymediaElementViewModel : BaseViewModel {
        private DispatcherTimer _progresTimer;
        private double _progress;
        private bool _isPlayingVideo;
        /// <summary>
        /// Starts stopped, which agrees with IsPlayingVideo starting false.
        /// </summary>
        private MediaState _mediaState = MediaState.Stop;
        private bool _mute;

        private string _imgSource;
        private string _source;
        private double _volume;

        public ICommand PlayCommand { get; set; }
        public ICommand PauseCommand { get; set; }
        public ICommand FullScreenCommand { get; set; }
        public ICommand MuteCommand { get; set; }
        public ICommand ExitCommand { get; set; }


        public DymediaElementViewModel() {
            _progresTimer = new DispatcherTimer();
            _progresTimer.Interval = TimeSpan.FromSeconds(0.2);
            _progresTimer.Tick += ProgressTimer_Tick;

            PlayCommand = new DelegateCommand(Play);
            PauseCommand = new DelegateCommand(Pause);
            FullScreenCommand = new DelegateCommand(FullScreen);
            MuteCommand = new DelegateCommand(SwitchMute);
        }

        public Boolean IsPlaying {
            get { return _mediaState == MediaState.Play; }
        }

        public bool IsStopped {
            get { return _mediaState == MediaState.Stop; }
        }

        public Boolean IsPaused {
            get { return _mediaState == MediaState.Pause; }
        }

        public MediaState MediaState {
            get { return _mediaState; }
            internal set {
                // Notifications are raised only on an actual change. IsPlayingVideo becomes true
                // for both Play and Pause and false only for Stop; the three flag properties have
                // no setters, so their changes are announced here.
                if (_mediaState != value) {
                    _mediaState = value;
                    IsPlayingVideo = !IsStopped;
                    OnPropertyChanged("MediaState");
                    OnPropertyChanged("IsStopped");
                    OnPropertyChanged("IsPlaying");
                    OnPropertyChanged("IsPaused");
                }
            }
        }

        /// <summary>
        /// Stored as given, with no range check.
        /// </summary>
        public double Volume {
            get { return _volume; }
            set {
                _volume = value;
                OnPropertyChanged(nameof(Volume));
            }
        }

        /// <summary>
        /// Also set from MediaState; a direct assignment can differ from the state until MediaState
        /// next changes.
        /// </summary>
        public bool IsPlayingVideo {
            get { return _isPlayingVideo; }
            set {
                _isPlayingVideo = value;
                OnPropertyChanged(nameof(IsPlayingVideo));
            }
        }

        public double Progress {
            get { return _progress; }
            set {
                _progress = value;
                OnPropertyChanged(nameof(Progress));
            }
        }

        public bool Mute {
            get { return _mute; }
            set {
                _mute = value;
                OnPropertyChanged(nameof(Mute));
            }
        }

        public string ImgSource {
            get { return _imgSource; }
            set {
                _imgSource = value;
                OnPropertyChanged(nameof(ImgSource));
            }
        }

        public string Source {
            get { return _source; }
            set {
                _source = value;
                OnPropertyChanged("Source");
            }
        }

        private void ProgressTimer_Tick(object sender, EventArgs e) {
        }

        private void SwitchMute() {
            // Toggles through the property so bindings are notified.
            Mute = !Mute;
        }

        private void FullScreen() {
            Console.WriteLine("fullscreen");
        }

        private void Pause() {
            Console.WriteLine("pause");
        }

        private void Play() {
            Console.WriteLine("play");
        }
    }
}
