/*
 * Writes an RSS file at the place where the horoscope module reads the current day's cache. It
 * then checks three things: the view model loads the file as cached, it maps the twelve items to
 * signs by their position, and it keeps the loaded horoscope for later calls.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Bellabex.Modules.Horoscope;
using Bellabex.Modules.Horoscope.Model;
using Xunit;

namespace Bellabex.Tests.Modules
{
    /// <summary>
    /// Today's twelve signs come from the cache file where the module looks for it, and a sign
    /// is selected by its symbol.
    /// </summary>
    public class HoroscopeTests
    {
        [Fact]
        public void TodaysCache_GivesTwelveSigns_AndSelectsOne()
        {
            // The file name carries today's date as yyyyMMdd plus -fr, so the module treats the
            // file as today's cache.
            var cacheFile = Path.GetTempPath() + @"\Bellabex\Hotelly\Horoscope\" + DateTime.Now.ToString("yyyyMMdd") + "-fr";
            var items = Enumerable.Range(0, 12).Select(i => new XElement("item",
                new XElement("title", "Signe " + i),
                new XElement("link", "http://horoscope.example/" + i),
                new XElement("description", "Journée " + i + "<br/>suite")));
            new XElement("rss", new XElement("channel", new XElement("pubDate", "Sun, 13 Dec 2026 06:00:00 GMT"), items)).Save(cacheFile);
            try
            {
                var viewModel = new HoroscopeViewModel();

                var horoscope = viewModel.GetHoroscope();
                viewModel.OnZodiacSelection(EZodiacSign.Leo);

                Assert.Equal(EHoroscopeStatus.Cached, horoscope.HoroscopeStatus);
                Assert.Equal(12, horoscope.ZodiacSigns.Count);
                Assert.Equal(EZodiacSign.Pisces, horoscope.ZodiacSigns[11].Sign);
                // Leo is the fifth sign, index 4, so it gets item 4's text.
                Assert.Equal("Journée 4", viewModel.SelectedZodiacSign.Description);
                Assert.Equal("23/07 - 22/08", viewModel.SelectedZodiacSign.Date);
                // A second call returns the same object and adds no more signs.
                Assert.Same(horoscope, viewModel.GetHoroscope());
                Assert.Equal(12, horoscope.ZodiacSigns.Count);
            }
            finally
            {
                // Removed so that other runs start without a cache.
                File.Delete(cacheFile);
            }
        }
    }
}
