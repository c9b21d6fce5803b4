/*
 * GalleryViewModel is made without its constructor, and each test gives it by hand what it needs.
 * The zoom test supplies photos and a private EventAggregator; the paging test supplies a
 * PropertyChanged listener. SendDisplayEvent publishes a DisplayImageEvent carrying the photo at
 * SelectedItemIndex.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using Bellabex.Modules.Dysplay;
using Bellabex.Modules.Dysplay.Events;
using Bellabex.Modules.Dysplay.ProductSheet;
using Prism.Events;
using Xunit;

namespace Bellabex.Tests.Modules
{
    /// <summary>
    /// The zoom publishes the selected item, and nothing while none is; a new current photo
    /// refreshes the photos on either side.
    /// </summary>
    public class GalleryTests
    {
        [Fact]
        public void Zoom_PublishesSelectedItem_AndNothingWithoutSelection()
        {
            // Made without its constructor, which reads its menu icon from WPF's resources.
            var viewModel = (GalleryViewModel)RuntimeHelpers.GetUninitializedObject(typeof(GalleryViewModel));
            var photos = new[] { new MediaModel { MediaPath = "/media/a.jpg" }, new MediaModel { MediaPath = "/media/b.jpg" } };
            viewModel.Photos = new ObservableCollection<MediaModel>(photos);
            // A fresh aggregator, so only this test's events are counted.
            var aggregator = new EventAggregator();
            var published = new List<MediaModel>();
            aggregator.GetEvent<DisplayImageEvent>().Subscribe(args => published.Add(args.Media));
            // Set by hand because no constructor ran.
            viewModel.SetEventAggregator(aggregator);

            // An index of -1 means no selection, and the event is skipped.
            viewModel.SelectedItemIndex = -1;
            viewModel.SendDisplayEvent();
            viewModel.SelectedItemIndex = 1;
            viewModel.SendDisplayEvent();

            // Only the second call published, and it carried the photo at index 1.
            Assert.Equal(new[] { photos[1] }, published);
        }

        [Fact]
        public void NewCurrentPhoto_AnnouncesNextAndPreviousPhotos()
        {
            // Photos stay unset here, yet moving to the next photo still raises both
            // notifications.
            var viewModel = (GalleryViewModel)RuntimeHelpers.GetUninitializedObject(typeof(GalleryViewModel));
            var changed = new List<string>();
            viewModel.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            viewModel.SelectNextPhoto();

            Assert.Contains("NextPhoto", changed);
            Assert.Contains("PreviousPhoto", changed);
        }
    }
}
