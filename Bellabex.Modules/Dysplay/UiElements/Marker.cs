/*
 * A control that plays storyboards from its template's resources, under the keys TouchDown and
 * TouchUp, when a touch goes down or up on it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace Bellabex.Modules.Dysplay.UiElements {
    public class Marker : Control {
        private Storyboard _downStoryboard;
        private Storyboard _upStoryboard;

        public MarkerViewModel ViewModel { get { return DataContext as MarkerViewModel; } set { DataContext = value; } }

        static Marker() {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Marker), new FrameworkPropertyMetadata(typeof(Marker)));
        }

        public override void OnApplyTemplate() {
            base.OnApplyTemplate();
            TouchDown += OnTouchDown;
            TouchUp += OnTouchUp;
            // A missing resource, or one that is not a Storyboard, leaves the field null, and that
            // touch phase then plays nothing.
            _downStoryboard = Template.Resources["TouchDown"] as Storyboard;
            _upStoryboard = Template.Resources["TouchUp"] as Storyboard;
        }

        private void OnTouchUp(object sender, TouchEventArgs touchEventArgs) {
            if (_upStoryboard != null) {
                // Begun with the template so names inside the storyboard resolve against the
                // template's elements.
                _upStoryboard.Begin(this, Template);
            }
        }

        private void OnTouchDown(object sender, TouchEventArgs touchEventArgs) {
            if (_downStoryboard != null) {
                _downStoryboard.Begin(this, Template);
            }
        }
    }
}
