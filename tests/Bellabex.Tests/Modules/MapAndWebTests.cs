/*
 * Checks the map view model's starting view and its reset. Checks that a link tile passes its
 * address to a host callback and matches page addresses. Checks the message the render process
 * handler sends when focus moves. Two small subclasses let that handler run without a live
 * browser: one records the message instead of sending it, and the other exposes the protected
 * focus callback.
 */
using Bellabex.Modules.BingMap;
using Bellabex.Modules.Webbrowser;
using MapControl;
using Xilium.CefGlue;
using Xunit;

namespace Bellabex.Tests.Modules
{
    public class BingMapTests
    {
        /// <summary>
        /// The map starts at its default centre and zoom, and Reset brings it back.
        /// </summary>
        [Fact]
        public void Reset_RestoresStartingCentreAndZoom()
        {
            var viewModel = new BingMapViewModel();
            viewModel.Initialize();
            // Initialize sets the starting zoom.
            Assert.Equal(BingMapViewModel.STARTING_ZOOM, viewModel.ZoomLevel);

            viewModel.Center = new Location(1, 2);
            viewModel.ZoomLevel = 3;
            viewModel.Reset();

            Assert.Equal(BingMapViewModel.STARTING_LOCATION.Latitude, viewModel.Center.Latitude);
            Assert.Equal(BingMapViewModel.STARTING_LOCATION.Longitude, viewModel.Center.Longitude);
            // Reset gives the map a new location with the starting coordinates, not the shared
            // starting instance.
            Assert.NotSame(BingMapViewModel.STARTING_LOCATION, viewModel.Center);
            Assert.Equal(BingMapViewModel.STARTING_ZOOM, viewModel.ZoomLevel);
        }
    }

    /// <summary>
    /// A link tile hands its address to its host on touch and knows its own pages; the render
    /// process reports whether the focused node is editable.
    /// </summary>
    public class WebbrowserTests
    {
        [Fact]
        public void Touch_PassesAddressToHost()
        {
            var viewModel = new LinkButtonViewModel("https://www.example.org/menu", "menu.png");
            string received = null;
            // A touch before any host is set does nothing and must not throw.
            viewModel.TouchCommand.Execute(null);
            viewModel.OnTouchProcess = url => received = url;

            viewModel.TouchCommand.Execute(null);

            Assert.Equal("https://www.example.org/menu", received);
        }

        [Fact]
        public void BelongTo_MatchesPagesUnderItsAddress()
        {
            // The address has no scheme or www, yet full URLs under it still match.
            var viewModel = new LinkButtonViewModel("example.org/menu", "menu.png");

            Assert.True(viewModel.BelongTo("https://www.example.org/menu/desserts"));
            Assert.False(viewModel.BelongTo("https://www.example.org/contact"));
            // A null page belongs to no tile.
            Assert.False(viewModel.BelongTo(null));
        }

        [Theory]
        [InlineData(true, "OnFocusedNodeChanged.IsEditable")]
        [InlineData(false, "OnFocusedNodeChanged.IsNotEditable")]
        public void FocusedNode_ReportsWhetherEditable(bool editable, string message)
        {
            var browser = new RecordingBrowser();

            new TestRenderProcessHandler().Focus(browser, new CefDomNode(editable));

            // The editable state goes to the browser process, and the message name tells which
            // state it is.
            Assert.Equal(CefProcessId.Browser, browser.Target);
            Assert.Equal(message, browser.Message.Name);
        }

        private class RecordingBrowser : CefBrowser
        {
            public CefProcessId Target;
            public CefProcessMessage Message;

            /// <summary>
            /// Records the call instead of sending it, and reports success.
            /// </summary>
            public override bool SendProcessMessage(CefProcessId target, CefProcessMessage message)
            {
                Target = target;
                Message = message;
                return true;
            }
        }

        private class TestRenderProcessHandler : RenderProcessHandler
        {
            public void Focus(CefBrowser browser, CefDomNode node)
            {
                // A bare new frame is enough for this handler call.
                OnFocusedNodeChanged(browser, new CefFrame(), node);
            }
        }
    }
}
