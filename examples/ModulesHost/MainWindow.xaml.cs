/*
 * Builds a tabbed test window for the module views. The constructor points the static weather feed
 * paths at a Feeds folder beside the executable, then splits the files of the command-line folder
 * by extension into images, videos and PDFs. Each view is then created with its view model and
 * added as a tab in call order. One EventAggregator is shared by the gallery and PDF view models;
 * its DisplayImageEvent, like the link button's touch callback, only writes to the Status text
 * block. Without a usable folder all three lists are empty, so the views get empty lists or null
 * media paths.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Bellabex.Modules.Dysplay;
using Bellabex.Modules.Dysplay.Events;
using Bellabex.Modules.Dysplay.ProductSheet;
using Bellabex.Modules.PdfReader.View;
using Bellabex.Modules.PdfReader.ViewModel;
using Bellabex.Modules.SnowWeather;
using Bellabex.Modules.Weather;
using Bellabex.Modules.Webbrowser;
using Dymbrary.Models;
using Prism.Events;

namespace ModulesHost
{
    /// <summary>
    /// Shows the modules that have a view, each once, in tabs: weather and snow weather (read from
    /// the stand-in feeds in Feeds/), book reader, product-sheet views, media player and a web
    /// link. The folder given on the command line fills the book reader, the gallery (its images
    /// and .mp4 videos), the PDFs and the media player.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            // The feed paths are static and are set here, before the container creates the views
            // at the calls below; the {0} stays in the weather path as a format item.
            var feeds = Path.Combine(AppContext.BaseDirectory, "Feeds");
            WeatherViewModel.FeedUrl = Path.Combine(feeds, "weather-{0}.xml");
            SnowWeatherViewModel.FeedUrl = Path.Combine(feeds, "snow.xml");

            var args = Environment.GetCommandLineArgs();
            // GetCommandLineArgs puts the executable path at index 0, so args[1] is the first user
            // argument.
            var folder = args.Length > 1 ? args[1] : null;
            // A missing or nonexistent folder gives an empty list rather than an exception.
            // Sorting by path sets the order of the book pages and gallery items.
            var files = folder != null && Directory.Exists(folder) ? Directory.GetFiles(folder).OrderBy(f => f).ToList() : new List<string>();
            // The extension is lowercased before matching, so "Photo.JPG" counts as an image;
            // files with other extensions are ignored.
            var images = files.Where(f => new[] { ".jpg", ".jpeg", ".png", ".bmp" }.Contains(Path.GetExtension(f).ToLowerInvariant())).ToList();
            var videos = files.Where(f => Path.GetExtension(f).ToLowerInvariant() == ".mp4").ToList();
            var pdfs = files.Where(f => Path.GetExtension(f).ToLowerInvariant() == ".pdf").ToList();

            // MEF composes the exported modules with the view models they import.
            var container = new CompositionContainer(new AssemblyCatalog(typeof(WeatherView).Assembly));
            AddTab("Météo", container.GetExportedValue<WeatherView>());
            AddTab("Neige", container.GetExportedValue<SnowWeatherView>());
            var bookReader = container.GetExportedValue<BookReader>();
            bookReader.ViewModel = new BookReaderViewModel();
            // PopulateReader is only called when there is at least one image; otherwise the reader
            // keeps its fresh, empty view model.
            if (images.Count > 0)
                bookReader.ViewModel.PopulateReader(images.ToArray(), 0);
            AddTab("Livre", bookReader);

            var eventAggregator = new EventAggregator();
            // The gallery and PDF view models publish through this aggregator, and the handler
            // only shows the requested media path.
            eventAggregator.GetEvent<DisplayImageEvent>().Subscribe(e => Status.Text = "Affichage demandé : " + e.Media.MediaPath);
            // Images come first and are their own thumbnails. Videos follow and all share the
            // first image as a thumbnail, which is null when the folder has no images.
            var gallery = new GalleryViewModel(images.Select(f => new MediaModel { MediaPath = f, ThumbnailMediaPath = f })
                .Concat(videos.Select(f => new MediaModel { MediaPath = f, ThumbnailMediaPath = images.FirstOrDefault(), ContentType = EMimeType.Video_mp4 })).ToList());
            gallery.SetEventAggregator(eventAggregator);
            AddTab(gallery.Name, new GalleryView { ViewModel = gallery });
            var pdf = new PdfViewModel(pdfs.Select(f => new MediaModel { MediaPath = f, ThumbnailMediaPath = images.FirstOrDefault(), ContentType = EMimeType.Application_pdf }).ToList());
            pdf.SetEventAggregator(eventAggregator);
            AddTab(pdf.Name, new PdfGalleryView { ViewModel = pdf });

            var names = new Dictionary<ELanguage, string> { { ELanguage.French, "Chalet des Cimes" }, { ELanguage.English, "Summit Lodge" } };
            var description = new Dictionary<ELanguage, string>
            {
                { ELanguage.French, "<h2>Le chalet</h2><p>Un chalet <b>chaleureux</b> au pied des pistes.<br/>Ouvert <i>toute l'année</i>.</p>" },
                { ELanguage.English, "<h2>The lodge</h2><p>A <b>warm</b> lodge at the foot of the slopes.<br/>Open <i>all year</i>.</p>" }
            };
            // The services text and its title have only a French entry, while the description and
            // names have both languages.
            var services = new Dictionary<ELanguage, string> { { ELanguage.French, "<ul><li>Wi-Fi</li><li>Sauna</li><li><u>Navette</u> gratuite</li></ul>" } };
            // The constructor takes the description before the names. The picture is the first
            // image or null.
            var information = new InformationViewModel(description, names, images.FirstOrDefault());
            AddTab(information.Name, new InformationView { ViewModel = information });
            var servicesViewModel = new ServicesViewModel(services, new Dictionary<ELanguage, string> { { ELanguage.French, "Nos services" } });
            AddTab(servicesViewModel.Name, new ServicesView { ViewModel = servicesViewModel });
            // Reuses the same description dictionary as the information tab.
            var mail = new MailViewModel(description, "Chalet des Cimes", "Demande de renseignements", "Chalet des Cimes", "accueil@chalet.example");
            AddTab(mail.Name, new MailView { ViewModel = mail });
            var contacts = new List<MapContact>
            {
                new MapContact { MapContactId = 1, Name = "Chalet des Cimes", Latitude = 45.29, Longitude = 5.29, AddressLine1 = "1 route des Pistes", Phone = "04 00 00 00 01" },
                new MapContact { MapContactId = 2, Name = "Office de tourisme", Latitude = 45.30, Longitude = 5.30, AddressLine1 = "2 place du Village", Phone = "04 00 00 00 02" }
            };
            var map = new MapViewModel(contacts, 12, Brushes.SteelBlue);
            AddTab(map.Name, new MapView { ViewModel = map });

            // Source is null when the folder holds no .mp4 file.
            AddTab("Vidéo", new Bellabex.Modules.MediaPlayer { Source = videos.FirstOrDefault(), PlayOnLoaded = true });
            var link = new LinkButton("https://www.example.org", images.FirstOrDefault());
            ((LinkButtonViewModel)link.DataContext).OnTouchProcess = url => Status.Text = "Lien touché : " + url;
            AddTab("Lien", link);
        }

        private void AddTab(string header, UIElement content)
        {
            Tabs.Items.Add(new TabItem { Header = header, Content = content });
        }
    }
}
