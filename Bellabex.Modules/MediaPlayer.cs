/*
 * Touch-driven video player control: OnApplyTemplate finds the named template parts, wires their
 * touch and manipulation events, and creates a one-second timer that moves the slider to follow
 * the playing position. Playback and volume state live in two fields whose setters switch visual
 * states. Every handler that plays or pauses also starts or stops the timer in step. Seeking maps
 * slider values to time through _totalTime, which stays zero until media opens, so seeks before
 * then are skipped. Play and Pause can be called before the template is applied; the request is
 * stored and runs once the parts exist.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using Dymbrary.Extensions;

namespace Bellabex.Modules
{
    /// <summary>
    /// Mute state, shown by the On and Off visual states and flipped by Volume_OnTouchDown.
    /// </summary>
    public enum Volume
    {
        On,
        Off
    }
    /// <summary>
    /// Playback state; each value has a visual state of the same name, set by StatePlayback.
    /// </summary>
    public enum Playback
    {
        Paused,
        Stopped,
        Playing
    }

    public class MediaPlayer : System.Windows.Controls.Control
    {
        #region fields

        /// <summary>
        /// Media location as a string dependency property, so it can be bound or set in XAML.
        /// </summary>
        public static readonly DependencyProperty SourceProperty =
           DependencyProperty.Register("Source", typeof(string), typeof(MediaPlayer), new PropertyMetadata(default(string)));
        /// <summary>
        /// When true, OnLoaded queues Play after resetting the player to stopped.
        /// </summary>
        public static readonly DependencyProperty PlayOnLoadedProperty =
            DependencyProperty.Register("PlayOnLoaded", typeof(bool), typeof(MediaPlayer),
                new PropertyMetadata(false));

        /// <summary>
        /// Clip length; zero until MediaOpened or a timer tick sees a positive duration, and every
        /// seek checks that it is positive first.
        /// </summary>
        private TimeSpan _totalTime;
        private DispatcherTimer _timerVideoTime;
        private Volume _stateVolume;
        private Playback _statePlayback;

        /// <summary>
        /// Set by a horizontal slider drag and cleared when that manipulation completes; read when
        /// inertia starts.
        /// </summary>
        private bool _isManipulated;
        private bool _isDragging;
        private bool _faulted;

        private MediaElement _videoElement;
        private Slider _videoSlider;
        private Rectangle _rect;

        /// <summary>
        /// Holds at most one pending Play or Pause request made before the template was applied; a
        /// later call replaces an earlier one.
        /// </summary>
        private Action _callOnTemplateApplied;

        #endregion

        #region events

        public event EventHandler OnFullScreenOpen;
        public event EventHandler OnFullScreenClose;

        #endregion

        #region ctor

        static MediaPlayer()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MediaPlayer), new FrameworkPropertyMetadata(typeof(MediaPlayer)));
        }

        #endregion
        #region props

        public string Source
        {
            get { return (string)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public bool PlayOnLoaded
        {
            get { return (bool)GetValue(PlayOnLoadedProperty); }
            set { SetValue(PlayOnLoadedProperty, value); }
        }

        /// <summary>
        /// Setting this only updates the visual state; the caller sets the mute flag on the
        /// element.
        /// </summary>
        public Volume StateVolume
        {
            get { return _stateVolume; }
            set
            {
                _stateVolume = value;
                VisualStateManager.GoToState(this, value == Volume.On ? "On" : "Off", true);
            }
        }

        /// <summary>
        /// Changing this does not itself play or pause; callers pair it with the matching
        /// MediaElement call and timer change.
        /// </summary>
        public Playback StatePlayback
        {
            get { return _statePlayback; }
            set
            {
                _statePlayback = value;
                switch (value)
                {
                    case Playback.Paused:
                        VisualStateManager.GoToState(this, "Paused", true);
                        break;
                    case Playback.Stopped:
                        VisualStateManager.GoToState(this, "Stopped", true);
                        break;
                    case Playback.Playing:
                        VisualStateManager.GoToState(this, "Playing", true);
                        break;
                }

            }
        }

        /// <summary>
        /// Maps to the Pressed and Normal visual states while a horizontal drag is under way.
        /// </summary>
        public bool IsDragged
        {
            get { return _isDragging; }
            set
            {
                _isDragging = value;
                VisualStateManager.GoToState(this, value ? "Pressed" : "Normal", true);
            }
        }

        /// <summary>
        /// Set true by MediaFailed, which switches to the faulted visual state.
        /// </summary>
        public bool Faulted
        {
            get { return _faulted; }
            set
            {
                _faulted = value;
                VisualStateManager.GoToState(this, value ? "FaultedState" : "NomalState", true); 
            }
        }

        #endregion

        /// <summary>
        /// The template must contain VideoElement (MediaElement), VideoSlider (Slider), HitTest
        /// (Rectangle), and volumeOn and volumeOff (Canvas); a missing or differently typed part
        /// yields null from the as cast, and the next member access throws.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _videoElement = Template.FindName("VideoElement", this) as MediaElement;
            _videoSlider = Template.FindName("VideoSlider", this) as Slider;
            // Manual lets the Play, Pause and Stop calls in this class drive the element; Close
            // releases the media when the element unloads.
            _videoElement.LoadedBehavior = MediaState.Manual;
            _videoElement.UnloadedBehavior = MediaState.Close;
            _videoElement.MediaOpened += MyMediaElement_MediaOpened;
            _videoElement.MediaEnded += VideoElementOnMediaEnded;
            _videoElement.MediaFailed += VideoElementOnMediaFailed;
            _videoElement.TouchDown += VideoElement_OnTouchDown;
            _rect = Template.FindName("HitTest", this) as Rectangle;
            _rect.ManipulationCompleted += VideoElement_OnManipulationCompleted;
           
            Canvas volumeOn = Template.FindName("volumeOn", this) as Canvas;
            Canvas volumeOff = Template.FindName("volumeOff", this) as Canvas;
            volumeOn.TouchDown += Volume_OnTouchDown;
            volumeOff.TouchDown += Volume_OnTouchDown;

            // Lifting the finger and sliding it off the slider both seek to the slider's current
            // value.
            _videoSlider.TouchUp += VideoSliderOnTouchUp;
            _videoSlider.TouchLeave += VideoSliderOnTouchUp;
            _videoSlider.ManipulationStarting += VideoSlider_OnManipulationStarting;
            _videoSlider.ManipulationDelta += VideoSlider_OnManipulationDelta;
            _videoSlider.ManipulationCompleted += VideoSlider_OnManipulationCompleted;
            _videoSlider.ManipulationInertiaStarting += VideoSlider_OnManipulationInertiaStarting;
            
            // The initial states are set after wiring, so the visual states match the fields from
            // the start.
            StateVolume = Volume.On;
            StatePlayback = Playback.Stopped;
            Unloaded += OnUnloaded;
            Loaded += OnLoaded;

            // The timer exists only from here on, which is why Play and Pause called earlier must
            // defer.
            _timerVideoTime = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
            _timerVideoTime.Tick += timer_Tick;

            // Runs a request stored by Play or Pause, then clears it so it fires once.
            if (_callOnTemplateApplied != null)
            {
                _callOnTemplateApplied();
                _callOnTemplateApplied = null;
            }
        }

        private void VideoElementOnMediaFailed(object sender, ExceptionRoutedEventArgs exceptionRoutedEventArgs)
        {
            Faulted = true;
        }

        /// <summary>
        /// Each load starts from a stopped player; with PlayOnLoaded set, Play is queued at
        /// Background priority so it runs after the current load work.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            VisualStateManager.GoToState(this, "On", true);
            VisualStateManager.GoToState(this, "Playing", true);
            StatePlayback = Playback.Stopped;
            _videoElement.Stop();
            _timerVideoTime.Stop();
            if (PlayOnLoaded)
            {
                _videoElement.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => { Play(); }));
            }
            

        }

        private void OnFullScreenOpenEvent()
        {
            if (this.OnFullScreenOpen != null)
                this.OnFullScreenOpen(this, EventArgs.Empty);
        }

        /// <summary>
        /// The timer is null if the control unloads before its template is applied.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs routedEventArgs)
        {
            if (_timerVideoTime != null && _timerVideoTime.IsEnabled)
            {
                _timerVideoTime.Stop();
            }
        }

        /// <summary>
        /// MediaElement.Stop returns the position to the start, so a later play begins from the
        /// beginning.
        /// </summary>
        private void VideoElementOnMediaEnded(object sender, RoutedEventArgs routedEventArgs)
        {
            StatePlayback = Playback.Stopped;
            _videoElement.Stop();
            _timerVideoTime.Stop();
        }

        /// <summary>
        /// Converts the slider value to time: with Maximum 10 and a 200 s clip, a value of 2.5
        /// seeks to 50 s. Restarting the timer makes its one-second interval count from the seek.
        /// </summary>
        private void VideoSliderOnTouchUp(object sender, TouchEventArgs touchEventArgs)
        {
            if (_totalTime.TotalSeconds > 0)
            {
                _timerVideoTime.Stop();
                _videoElement.Position = TimeSpan.FromSeconds(_videoSlider.Value * _totalTime.TotalSeconds / _videoSlider.Maximum);
                _timerVideoTime.Start();
            }
        }

        /// <summary>
        /// Raises OnFullScreenOpen each time media opens, marks the state Playing, and records the
        /// duration when the media reports a positive one.
        /// </summary>
        private void MyMediaElement_MediaOpened(object sender, RoutedEventArgs e)
        {
            OnFullScreenOpenEvent();
            StatePlayback = Playback.Playing;
            if (_videoElement.NaturalDuration.HasTimeSpan)
            {
                if(_videoElement.NaturalDuration.TimeSpan.TotalSeconds > 0)
                    _totalTime = _videoElement.NaturalDuration.TimeSpan;
            }
            // Lets a press on the slider track jump straight to that point instead of stepping.
            _videoSlider.IsMoveToPointEnabled = true;
            // With a nonzero Maximum the expression is zero, so the clip starts at its beginning.
            _videoElement.Position = TimeSpan.FromSeconds(_videoSlider.Value * 0 / _videoSlider.Maximum);
        }

        /// <summary>
        /// Every second, places the thumb at position over duration times Maximum: 50 s into a 200
        /// s clip with Maximum 10 gives 2.5.
        /// </summary>
        void timer_Tick(object sender, EventArgs e)
        {
            if (_videoElement.NaturalDuration.HasTimeSpan)
            {
                if (_videoElement.NaturalDuration.TimeSpan.TotalSeconds > 0)
                {
                    _totalTime = _videoElement.NaturalDuration.TimeSpan;
                    if (_totalTime.TotalSeconds > 0)
                        _videoSlider.Value = (_videoElement.Position.TotalSeconds / _totalTime.TotalSeconds) * _videoSlider.Maximum;
                }
            }
        }

        /// <summary>
        /// Toggles playback: Playing pauses, while Paused or Stopped plays; the timer runs only
        /// while playing.
        /// </summary>
        private void VideoElement_OnTouchDown(object sender, TouchEventArgs e)
        {
            switch (StatePlayback)
            {
                case Playback.Playing:
                    StatePlayback = Playback.Paused;
                    _videoElement.Pause();
                    _timerVideoTime.Stop();
                    break;
                case Playback.Paused:
                    StatePlayback = Playback.Playing;
                    _videoElement.Play();
                    _timerVideoTime.Start();
                    break;
                case Playback.Stopped:
                    StatePlayback = Playback.Playing;
                    _videoElement.Play();
                    _timerVideoTime.Start();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

        }

        /// <summary>
        /// Both icons share this handler because the current state, not the sender, decides the
        /// toggle.
        /// </summary>
        private void Volume_OnTouchDown(object sender, TouchEventArgs e)
        {
            switch (StateVolume)
            {
                case Volume.On:
                    StateVolume = Volume.Off;
                    _videoElement.IsMuted = true;
                    break;
                case Volume.Off:
                    StateVolume = Volume.On;
                    _videoElement.IsMuted = false;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Makes manipulation coordinates relative to this control, which the tap handler relies on
        /// when it compares the origin with the slider bounds.
        /// </summary>
        private void VideoSlider_OnManipulationStarting(object sender, ManipulationStartingEventArgs e)
        {
            if (e.Handled == true)
                return;
            e.ManipulationContainer = this;
        }

        private void VideoSlider_OnManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {
            // Only mostly horizontal movement scrubs; deltas that are mainly vertical are left
            // unhandled.
            if (Math.Abs(e.DeltaManipulation.Translation.X) > Math.Abs(e.DeltaManipulation.Translation.Y))
            {
                IsDragged = true;

                _isManipulated = true;
                // Pausing and stopping the timer keep ticks from pulling the thumb back while it
                // is dragged.
                StatePlayback = Playback.Paused;
                _videoElement.Pause();
                _timerVideoTime.Stop();
                // The step is a fraction of the track width, scaled to Maximum. For example, 30 px
                // on a 300 px slider adds 1 with Maximum 10.
                _videoSlider.Value += e.DeltaManipulation.Translation.X / _videoSlider.ActualWidth * _videoSlider.Maximum;
                e.Handled = true;
            }
        }

        /// <summary>
        /// A tap seeks to the touched point and plays from there. For example, 150 px into a 600 px
        /// track gives 0.25, which on a 200 s clip is 50 s, and 2.5 on a slider with Maximum 10.
        /// </summary>
        private void VideoSlider_OnManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            IsDragged = false;
            if (e.TotalManipulation.IsTap() && _totalTime.TotalSeconds > 0)
            {
                // ManipulationOrigin is in the container's coordinates, so the slider bounds are
                // transformed into the same space before comparing.
                var mouseX = e.ManipulationOrigin.X;
                var trackRect = _videoSlider
                    .TransformToVisual(e.ManipulationContainer as Visual)
                    .TransformBounds(new Rect(0, 0, _videoSlider.ActualWidth, _videoSlider.ActualHeight));
                if (mouseX >= trackRect.Left && mouseX <= trackRect.Right)
                {
                    _videoElement.Pause();
                    _timerVideoTime.Stop();
                    var value = (mouseX - trackRect.Left) / (trackRect.Right - trackRect.Left);
                    _videoSlider.Value = value * _videoSlider.Maximum;
                    _videoElement.Position = TimeSpan.FromSeconds((value * _totalTime.TotalSeconds));
                    StatePlayback = Playback.Playing;
                    _videoElement.Play();
                    _timerVideoTime.Start();
                }
            }
            // Resumes after a drag, which left the state Paused; a state that was already Paused
            // before the gesture also resumes here.
            if (StatePlayback == Playback.Paused)
            {
                StatePlayback = Playback.Playing;
                _videoElement.Play();
                _timerVideoTime.Start();
            }
            _isManipulated = false;
        }

        /// <summary>
        /// Marks the inertia event handled after a horizontal drag, so handlers further along the
        /// route do not act on it.
        /// </summary>
        private void VideoSlider_OnManipulationInertiaStarting(object sender, ManipulationInertiaStartingEventArgs e)
        {
            if (_isManipulated)
                e.Handled = true;
        }

        /// <summary>
        /// Before the template exists, the request is stored and later posted at ApplicationIdle,
        /// after pending higher-priority work; otherwise it is posted at Background priority.
        /// Either way the state change happens asynchronously, not by the time the method returns.
        /// </summary>
        public void Pause()
        {
            if (_videoElement != null)
            {
                Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                    {
                        StatePlayback = Playback.Paused;
                        _videoElement.Pause();
                        _timerVideoTime.Stop();
                    }));
                return;
            }

            _callOnTemplateApplied = () =>
                 {
                     Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() =>
                         {
                             StatePlayback = Playback.Paused;
                             _videoElement.Pause();
                             _timerVideoTime.Stop();
                         }));
                 };
        }

        /// <summary>
        /// Defers the same way as Pause; a stored Play replaces any stored Pause, and the reverse.
        /// </summary>
        public void Play()
        {
            if (_videoElement != null)
            {

                Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                {
                    StatePlayback = Playback.Playing;
                    _videoElement.Play();
                    _timerVideoTime.Start();
                }));
                return;
            }

            _callOnTemplateApplied = () =>
            {
                Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() =>
                    {
                        StatePlayback = Playback.Playing;
                        _videoElement.Play();
                        _timerVideoTime.Start();
                    }));
            };
        }

        /// <summary>
        /// A tap on the HitTest rectangle toggles playback with the same rules as touching the
        /// video; gestures that are not taps are ignored.
        /// </summary>
        private void VideoElement_OnManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            if (e.TotalManipulation.IsTap())
            {
                switch (StatePlayback)
                {
                    case Playback.Playing:
                        StatePlayback = Playback.Paused;
                        _videoElement.Pause();
                        _timerVideoTime.Stop();
                        break;
                    case Playback.Paused:
                        StatePlayback = Playback.Playing;
                        _videoElement.Play();
                        _timerVideoTime.Start();
                        break;
                    case Playback.Stopped:
                        StatePlayback = Playback.Playing;
                        _videoElement.Play();
                        _timerVideoTime.Start();
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }
    }
}
